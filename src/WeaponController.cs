using System;
using UnityEngine;

/// <summary>
/// Receives the weapon animator's state changes.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public void EnterStateCallback(int stateHash, float length)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
