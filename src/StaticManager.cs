/*
 * Sets up a mission in one fixed room. SetupMission builds a Room from a random Loot-type room
 * asset, spawns rewards at loot points, places a sub set piece, lets the spawner lay out the room,
 * then applies the light colour, theme and goal object. StartMonitoring and spawnEnemies do
 * nothing here, so subclasses supply the battle behaviour. The spawn-point helpers filter the
 * inherited spawnPoints by tag and fall back in stages when a tag is missing. Every point they
 * pick passes through getSpawnPoint, which records it in alreadySpawnedPoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;
using DG.Tweening;

public class StaticManager : MissionManagerStatic {

    protected Room room;

    public override IEnumerator SetupMission() {

        // room must exist before spawnRewards, which reads room.RoomType to choose loot prefabs.
        // The yields spread the setup over frames.
        room = createRoom(mission, map);
        yield return null;

        spawnRewards();
        yield return null;

        spawnSub();

        spawner.SpawnElements(mission, room);

        updateLightColor(mission.LightColor);
        themeMission(mission);
        spawnGoalObject(mission.CurrentStep);
    }

    public override void StartMonitoring() {
    }

    protected override void spawnEnemies() {
    }

    /// <summary>
    /// The enemy is registered with ArenaManager as a pod with one member.
    /// </summary>
    protected void spawnEnemy(CharacterAsset asset, Transform spawnPoint, bool pod = false) {
        Character enemy = spawner.SpawnEnemy(asset, spawnPoint.position);
        ArenaManager.AddPod(new List<Character>(){ enemy });
    }

    protected virtual void spawnSub() {
        // The sub is chosen in this order: the current objective's sub, then a random sub from the
        // base inventory, then the first sub AssetFinder knows.
        if (GameState.CurrentObjective != null && GameState.CurrentObjective.Inventory.Sub != null) {
            spawner.SpawnSetPiece(map, GameState.CurrentObjective.Inventory.Sub.SubPrefab);
        } else if (GameState.BaseInventory != null && GameState.BaseInventory.Subs != null && GameState.BaseInventory.Subs.Count > 0) {
            spawner.SpawnSetPiece(map, Utils.GetRandom<Sub>(GameState.BaseInventory.Subs).SubPrefab);
        } else {
            spawner.SpawnSetPiece(map, AssetFinder.AllSubs.First().Prefab);
        }
    }

    protected virtual void spawnRewards() {

        foreach(MissionReward reward in mission.Rewards) {
            // goal is overwritten on each pass. After the loop it holds the point picked for the
            // last reward. With no rewards it keeps whatever value it had before.
            goal = getLootSpawnPoint(entryPoint).gameObject;

            // spawn reward
            if (reward.Type == MissionReward.RewardType.Equipment) {
                // The log reports 0 prefabs when GetLootPrefabs returns null for this room type.
                Debug.LogFormat("spawn loot {0} prefabs {1}", reward.NameDisplay, mission.GetLootPrefabs(room.RoomType) != null ? mission.GetLootPrefabs(room.RoomType).Length : 0);
                spawner.SpawnLoot(reward, goal.transform.position, Utils.GetRandom<GameObject>(mission.GetLootPrefabs(room.RoomType)));
            } else if (reward.Type == MissionReward.RewardType.Character) {
                Debug.LogFormat("spawn companion level {0} or asset {1}", reward.Character.Level, reward.Character.Name);
                // companion keeps only the last character reward when there are several.
                companion = reward.Character;
                spawner.SpawnLoot(companion, goal.transform.position);
            }
       }
    }

    // get random spawn point, preferring "Loot Spawn Point"
    protected ArenaSpawnPoint getLootSpawnPoint(Vector3 relativeTo) {
        List<ArenaSpawnPoint> points = spawnPoints.Where(s => s.tag == "Loot Spawn Point").ToList();
        // With no loot points, enemy spawn points are used instead, and those fall back further
        // inside getAllSpawnPoints.
        if (points.Count == 0) {
            points = getAllEnemySpawnPoints();
        }
        return getSpawnPoint(points[UnityEngine.Random.Range(0, points.Count)]);
    }

    // get random spawn point tagged "PlayerSpawnPoint"
    protected ArenaSpawnPoint getPlayerSpawn() {
        List<ArenaSpawnPoint> points = spawnPoints.Where(s => s.tag == "PlayerSpawnPoint").ToList();
        Debug.LogFormat("getPlayerSpawn {0} found out of {1}", points.Count, spawnPoints.Count);
        // Returns null when no point has the PlayerSpawnPoint tag.
        return getSpawnPoint(points);
    }

    private ArenaSpawnPoint getBossSpawn(Vector3 relativeTo) {
        List<ArenaSpawnPoint> points = spawnPoints.Where(s => s.tag == "Boss Spawn Point").ToList();
        if (points.Count == 0) {
            points = getAllEnemySpawnPoints();
        }
        // Sorting by squared distance in descending order picks the point farthest from
        // relativeTo. Squared distances 4 and 9 pick the point at 9, without any square roots.
        return getSpawnPoint(points.OrderByDescending(o => (o.transform.position - relativeTo).sqrMagnitude).FirstOrDefault());
    }

    // get one of the custom-assigned spawn points or a random point if no such points exist
    private ArenaSpawnPoint getRandomEnemySpawn() {
        List<ArenaSpawnPoint> spawnPoints = getAllEnemySpawnPoints();
        return getSpawnPoint(spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)]);
    }

    // get the enemy spawn point closest to the given position
    private ArenaSpawnPoint getClosestEnemySpawn(Vector3 relativeTo) {
        // Ascending squared distance gives the enemy spawn point nearest to relativeTo. It is null
        // only when the list is empty.
        return getSpawnPoint(getAllEnemySpawnPoints().OrderBy(o => (o.transform.position - relativeTo).sqrMagnitude).FirstOrDefault());
    }

    private ArenaSpawnPoint getBetweenEnemySpawn(Vector3 pointA, Vector3 pointB) {
        // A Lerp at 0.5 is the midpoint. With A at (0,0,0) and B at (10,4,0), it searches from
        // (5,2,0).
        Vector3 between = Vector3.Lerp(pointA, pointB, 0.5f);
        return getClosestEnemySpawn(between);
    }

    // get one of the custom-assigned enemy spawn points, or a random point if they don't exist
    private List<ArenaSpawnPoint> getAllEnemySpawnPoints() {
        return getAllSpawnPoints("Enemy Spawn Point");
    }

    // gets all spawn points with the tag, preferring those which are "clipped"
    // if the tag is not found, we return all points tagged as regular player spawns
    private List<ArenaSpawnPoint> getAllSpawnPoints(string tag) {
        // The search goes in tiers: clipped points in spawnPoints, then clipped points in
        // _spawnPoints, then any point in _spawnPoints with the tag, then a retry with
        // PlayerSpawnPoint. The tag check stops the recursion after one step, so a missing
        // PlayerSpawnPoint returns an empty list.
        List<ArenaSpawnPoint> points = spawnPoints.Where(s => s.tag == tag && s.IsClipped).ToList();
        if (points.Count == 0) {
            points = _spawnPoints.Where(s => s.tag == tag && s.IsClipped).ToList();
        }
        if (points.Count == 0) {
            points = _spawnPoints.Where(s => s.tag == tag).ToList();
        }
        if (points.Count == 0 && tag != "PlayerSpawnPoint") {
            return getAllSpawnPoints("PlayerSpawnPoint");
        }
        return points;
    }

    private ArenaSpawnPoint getSpawnPoint(List<ArenaSpawnPoint> points) {
        if (points != null && points.Count > 0) {
            return getSpawnPoint(points[UnityEngine.Random.Range(0, points.Count)]);
        }
        return null;
    }
    
    private ArenaSpawnPoint getSpawnPoint(ArenaSpawnPoint point) {
        // A point is recorded once even if it is picked again. Being recorded does not stop a
        // point from being returned again.
        if (point != null && !alreadySpawnedPoints.Contains(point)) {
            alreadySpawnedPoints.Add(point);
        }
        return point;
    }

    protected Room createRoom(Mission mission, TiledMap map) {
        // Picks at random among the room set's assets whose RoomType is Loot.
        return new Room() {
            Asset = Utils.GetRandom<RoomAsset>(mission.RoomSetAsset.RoomAssets.Where(r => r.RoomType == Room.Type.Loot)),
            Map = map,
        };
    }
}
