using UnityEngine;

/// <summary>
/// A point on the trailer's camera route; reaching it fires one scripted trailer step.
/// </summary>
public class TrailerCameraPoint : MonoBehaviour
{
}
