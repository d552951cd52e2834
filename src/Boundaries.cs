/*
 * Declares an empty component that is flagged to run in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Boundaries:MonoBehaviour
{
}
