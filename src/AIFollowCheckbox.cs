/*
 * Holds a serialized reference to a UI toggle and nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIFollowCheckbox : MonoBehaviour
{
	[SerializeField]
	private Toggle toggle;
}
