/*
 * An empty PropertyAttribute that marks a field and carries no data.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
	public UniqueIdentifierAttribute ()
	{

	}
}
