using System;
using UnityEngine;

/// <summary>
/// Stretches a texture (a beam or trail) to a length by tiling it.
/// </summary>
public class ScalingTexture : MonoBehaviour
{
    public void SetScale(Vector2 scale)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
