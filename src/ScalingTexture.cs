using UnityEngine;

/// <summary>
/// Stretches a texture (a beam or trail) to a length by tiling it.
/// </summary>
public class ScalingTexture : MonoBehaviour
{
    /// <summary>
    /// The scale in lengths of the texture along each axis; the object is stretched to it.
    /// </summary>
    public void SetScale(Vector2 scale)
    {
        transform.localScale = new Vector3(scale.x, scale.y, transform.localScale.z);
    }
}
