using UnityEngine;

/// <summary>
/// A point on the trailer's camera route; reaching it fires one scripted trailer step. The camera
/// takes TransitionLength seconds to get there.
/// </summary>
public class TrailerCameraPoint : MonoBehaviour
{
    public float TransitionLength = 2f;
}
