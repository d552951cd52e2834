using System;
using UnityEngine;

/// <summary>
/// A 2D light. Realtime lights update as things move; the others are baked once the level is
/// built.
/// </summary>
public class LightSource : MonoBehaviour
{
    public bool Realtime;

    public void Bake()
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }
}
