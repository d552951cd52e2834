using System;
using System.Collections.Generic;
using UnityEngine;
using Tiled2Unity;

/// <summary>
/// Places things in the arena: set pieces, room elements, loot, enemies, the boss and the team.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// A copy of the prefab at the position.
    /// </summary>
    public GameObject SpawnElement(GameObject prefab, Vector3 position)
    {
        return Instantiate(prefab, position, Quaternion.identity);
    }

    /// <summary>
    /// The room's elements, as the mission's room elements set describes them.
    /// </summary>
    public void SpawnElements(Mission mission, Room room)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// Copies of the prefabs at the room's spawn points carrying the tag.
    /// </summary>
    public void SpawnElements(Room room, GameObject[] prefabs, string tag)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    public void SpawnSetPiece(TiledMap map, GameObject prefab)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    public void SpawnSetPiece(Room room, GameObject prefab, Transform spawnPoint)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// A mission object (goal, node, unlock) at one of the room's spawn points carrying the tag.
    /// </summary>
    public GameObject SpawnMissionObject(GameObject prefab, Room room, string tag)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// The reward at the position, in a container made from the prefab when one is given.
    /// </summary>
    public void SpawnLoot(MissionReward reward, Vector3 position, GameObject prefab = null, bool procedural = false)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// A companion waiting at the position.
    /// </summary>
    public void SpawnLoot(Character companion, Vector3 position)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    public void SpawnLoot(Room room, MissionReward reward, bool procedural)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    public Character SpawnEnemy(CharacterAsset asset, Vector3 position)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    public Character SpawnBoss(CharacterAsset asset, Room room)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// The boss carries the reward item; reward says the item drops as the mission's reward.
    /// </summary>
    public Character SpawnBoss(CharacterAsset asset, Room room, EquipmentAsset rewardItem, bool reward)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// The team at the room's spawn points carrying the tag.
    /// </summary>
    public void SpawnPlayers(Room room, List<Character> team, string tag)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }
}
