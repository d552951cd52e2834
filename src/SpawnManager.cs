using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tiled2Unity;

/// <summary>
/// Places things in the arena: set pieces, room elements, loot, enemies, the boss and the team.
/// Things go on the spawn points of a room's map, found by tag; a point that received something
/// is retagged Untagged so it is not handed out twice.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    private const string usedTag = "Untagged";

    /// <summary>
    /// Which spawn points take each kind of room element.
    /// </summary>
    private static readonly Dictionary<RoomElementsAsset.Type, string> elementTags = new Dictionary<RoomElementsAsset.Type, string>
    {
        { RoomElementsAsset.Type.Cover, "Cover Spawn" },
        { RoomElementsAsset.Type.Clutter, "Accent Spawn" },
        { RoomElementsAsset.Type.SetPiece, "Setpiece Spawn" },
        { RoomElementsAsset.Type.CeilingLighting, "Ceiling Light Spawn Point" },
        { RoomElementsAsset.Type.FloorLighting, "Light Spawn Point" },
        { RoomElementsAsset.Type.WallLighting, "Wall Light Spawn Point" },
        { RoomElementsAsset.Type.Window, "Window Spawn Point" },
        { RoomElementsAsset.Type.WindowLarge, "Window Large Spawn Point" },
        { RoomElementsAsset.Type.Door, "Door Spawn Point" },
        { RoomElementsAsset.Type.DoorVert, "Door Vert Spawn Point" }
    };

    /// <summary>
    /// The object a squad member is placed with.
    /// </summary>
    [SerializeField] private GameObject playerPrefab;

    /// <summary>
    /// The object an enemy or the boss is placed with.
    /// </summary>
    [SerializeField] private GameObject enemyPrefab;

    /// <summary>
    /// The object a turret is placed with.
    /// </summary>
    [SerializeField] private GameObject turretPrefab;

    /// <summary>
    /// A copy of the prefab at the position.
    /// </summary>
    public GameObject SpawnElement(GameObject prefab, Vector3 position)
    {
        return Instantiate(prefab, position, Quaternion.identity);
    }

    /// <summary>
    /// The room's elements, as the mission's room elements set describes them: each kind on the
    /// room's spawn points for it.
    /// </summary>
    public void SpawnElements(Mission mission, Room room)
    {
        foreach (KeyValuePair<RoomElementsAsset.Type, string> element in elementTags)
        {
            GameObject[] prefabs = mission.GetElements(element.Key, room.RoomType);
            if (prefabs.Length > 0)
            {
                SpawnElements(room, prefabs, element.Value);
            }
        }
    }

    /// <summary>
    /// Copies of the prefabs at the room's spawn points carrying the tag, a random prefab on each
    /// point.
    /// </summary>
    public void SpawnElements(Room room, GameObject[] prefabs, string tag)
    {
        GameObject[] usable = prefabs.Where(p => p != null).ToArray();
        if (usable.Length == 0 || room.Map == null)
        {
            return;
        }
        foreach (GameObject point in Utils.FindWithTag(room.Map.gameObject, tag))
        {
            spawnAt(usable.GetRandom(), point);
        }
    }

    /// <summary>
    /// The set piece (the sub) at one of the map's set piece spawn points.
    /// </summary>
    public void SpawnSetPiece(TiledMap map, GameObject prefab)
    {
        SpawnSetPiece(new Room { Map = map }, prefab, map.transform);
    }

    /// <summary>
    /// The set piece (the sub) at a set piece spawn point under spawnPoint, a large one when the
    /// map has one, otherwise at spawnPoint itself.
    /// </summary>
    public void SpawnSetPiece(Room room, GameObject prefab, Transform spawnPoint)
    {
        if (prefab == null)
        {
            Debug.LogError("no set piece prefab for " + room.RoomType);
            return;
        }
        GameObject point = Utils.FindWithTag(spawnPoint.gameObject, "Setpiece Large Spawn").FirstOrDefault()
            ?? Utils.FindWithTag(spawnPoint.gameObject, "Setpiece Spawn").FirstOrDefault();
        if (point != null)
        {
            spawnAt(prefab, point);
        }
        else
        {
            Instantiate(prefab, spawnPoint).transform.position = spawnPoint.position;
        }
    }

    /// <summary>
    /// A mission object (goal, node, unlock) at one of the room's spawn points carrying the tag;
    /// null when the room has no such point left.
    /// </summary>
    public GameObject SpawnMissionObject(GameObject prefab, Room room, string tag)
    {
        GameObject point = Utils.FindWithTag(room.Map.gameObject, tag).GetRandom();
        if (point == null)
        {
            Debug.LogErrorFormat("no {0} left in {1} room", tag, room.RoomType);
            return null;
        }
        return spawnAt(prefab, point);
    }

    /// <summary>
    /// The reward at the position, in a container made from the prefab when one is given, else
    /// in a loot drop.
    /// </summary>
    public void SpawnLoot(MissionReward reward, Vector3 position, GameObject prefab = null, bool procedural = false)
    {
        if (reward == null)
        {
            return;
        }
        GameObject obj = prefab != null ? Instantiate(prefab, position, Quaternion.identity) : new GameObject("Loot Drop");
        obj.transform.position = position;
        LootContainer container = obj.GetComponent<LootContainer>();
        if (container == null)
        {
            container = obj.AddComponent<LootDrop>();
        }
        container.Name = reward.NameDisplay;
        container.Loot = new LootContainer.LootContents();
        container.Loot.Rewards.Add(reward);
        Debug.LogFormat("loot {0} at {1}", reward.NameDisplay, position);
    }

    /// <summary>
    /// A companion waiting at the position, on the Companion team.
    /// </summary>
    public void SpawnLoot(Character companion, Vector3 position)
    {
        companion.IsCompanion = true;
        ArenaManager.CreateCharacter(companion, position, playerPrefab, "Companion");
        Debug.LogFormat("companion {0} at {1}", companion.Name, position);
    }

    /// <summary>
    /// The reward at one of the room's free loot spawn points, in one of the current mission's
    /// loot containers for the room.
    /// </summary>
    public void SpawnLoot(Room room, MissionReward reward, bool procedural)
    {
        GameObject point = Utils.FindWithTag(room.Map.gameObject, "Loot Spawn Point").GetRandom();
        if (point == null)
        {
            Debug.LogWarningFormat("no loot spawn point left in {0} room", room.RoomType);
            return;
        }
        point.tag = usedTag;
        GameObject prefab = GameState.CurrentMission != null ? GameState.CurrentMission.GetLootPrefabs(room.RoomType).GetRandom() : null;
        SpawnLoot(reward, point.transform.position, prefab, procedural);
    }

    /// <summary>
    /// An enemy made from the asset at the position; a turret (Turret team) when the asset is of the
    /// Turrets faction.
    /// </summary>
    public Character SpawnEnemy(CharacterAsset asset, Vector3 position)
    {
        Character enemy = new CharacterAssembly { Asset = asset, Faction = asset.Faction }.GetEnemyCharacter();
        bool turret = asset.Faction == Character.Faction.Turrets || asset.Gender == CharacterBody.GenderType.Turret;
        ArenaManager.CreateCharacter(enemy, position, turret ? turretPrefab : enemyPrefab, turret ? "Turret" : "Enemy");
        Debug.LogFormat("{0} {1} at {2}", turret ? "turret" : "enemy", enemy.Name, position);
        return enemy;
    }

    /// <summary>
    /// The boss at the room's boss spawn point, or at an enemy spawn point when it has none.
    /// </summary>
    public Character SpawnBoss(CharacterAsset asset, Room room)
    {
        GameObject point = Utils.FindWithTag(room.Map.gameObject, "Boss Spawn Point").GetRandom()
            ?? Utils.FindWithTag(room.Map.gameObject, "Enemy Spawn Point").GetRandom();
        if (asset == null || point == null)
        {
            Debug.LogErrorFormat("no boss or boss spawn point in {0} room", room.RoomType);
            return null;
        }
        point.tag = usedTag;
        Character boss = SpawnEnemy(asset, point.transform.position);
        boss.IsBoss = true;
        boss.GetsBossHealthBoost = true;
        ArenaManager.AddPod(new List<Character> { boss });
        return boss;
    }

    /// <summary>
    /// The boss carries the reward item; reward says the item drops as the mission's reward.
    /// </summary>
    public Character SpawnBoss(CharacterAsset asset, Room room, EquipmentAsset rewardItem, bool reward)
    {
        Character boss = SpawnBoss(asset, room);
        if (boss != null && rewardItem != null)
        {
            boss.ReplaceItem(Utils.CreateEquipmentInstance(rewardItem, boss.Gender), boss.GetEquipment(rewardItem.Type));
            Debug.LogFormat("boss carries {0}{1}", rewardItem.Name, reward ? " (the reward)" : "");
        }
        return boss;
    }

    /// <summary>
    /// The team at the room's spawn points carrying the tag, one member per point.
    /// </summary>
    public void SpawnPlayers(Room room, List<Character> team, string tag)
    {
        List<GameObject> points = Utils.FindWithTag(room.Map.gameObject, tag).ToList();
        foreach (Character character in team)
        {
            GameObject point = Utils.PopRandom(points);
            if (point == null)
            {
                Debug.LogWarningFormat("no {0} left for {1}", tag, character.Name);
                break;
            }
            point.tag = usedTag;
            SpawnPlayer(character, point.transform.position);
        }
    }

    /// <summary>
    /// A squad member placed at the position, on the Player team, made ready for the mission as the
    /// title's team is (Character.Initialize: moves, a loaded weapon, full health, fresh usables).
    /// </summary>
    public Character SpawnPlayer(Character character, Vector3 position)
    {
        character.Initialize();
        ArenaManager.CreateCharacter(character, position, playerPrefab, "Player");
        Debug.LogFormat("player {0} at {1}", character.Name, position);
        return character;
    }

    /// <summary>
    /// A copy of the prefab on the spawn point, under the point's parent; the point is used up.
    /// </summary>
    private GameObject spawnAt(GameObject prefab, GameObject point)
    {
        GameObject obj = Instantiate(prefab, point.transform.parent);
        obj.transform.position = point.transform.position;
        point.tag = usedTag;
        return obj;
    }
}
