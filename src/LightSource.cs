using UnityEngine;

/// <summary>
/// A 2D light. Realtime lights update as things move; the others are baked once the level is
/// built.
/// </summary>
public class LightSource : MonoBehaviour
{
    public bool Realtime;

    /// <summary>
    /// Fixes the light for the built level. Drawing the light and its shadows is the renderer's
    /// work, so there is nothing to compute here.
    /// </summary>
    public void Bake()
    {
    }
}
