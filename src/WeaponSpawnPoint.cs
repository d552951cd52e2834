using System;
using UnityEngine;

/// <summary>
/// Marks where a thrown or fired item leaves the character.
/// </summary>
public class WeaponSpawnPoint : MonoBehaviour
{
    /// <summary>
    /// The local position an item starts from when the character faces the given direction.
    /// </summary>
    public Vector3 GetSpawnLocation(Vector3 facing)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
