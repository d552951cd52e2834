using System;
using UnityEngine;

/// <summary>
/// Receives the animator's state changes for the object it sits on.
/// </summary>
public class AnimationController : MonoBehaviour
{
    public void EnterStateCallback(int stateHash, float length)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
