using UnityEngine;

/// <summary>
/// The main camera's controller: it follows and frames the action.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// How a cutscene line sets the camera.
    /// </summary>
    public class State
    {
    }

    /// <summary>
    /// The part of the world the camera shows, in world units, over any depth.
    /// </summary>
    public Bounds CameraVisibleBounds
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            float height = cam.orthographicSize * 2f;
            return new Bounds(transform.position, new Vector3(height * cam.aspect, height, float.PositiveInfinity));
        }
    }
}
