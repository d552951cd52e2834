using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;

/// <summary>
/// Base of the managers that run a mission on a hand-made map: one map whose spawn points place
/// the squad, the enemies and the rewards. The mission itself is run and watched as any other
/// (MissionManager).
/// </summary>
public abstract class MissionManagerStatic : MissionManager
{
    protected TiledMap map;

    /// <summary>
    /// Every spawn point on the map.
    /// </summary>
    protected List<ArenaSpawnPoint> _spawnPoints;

    /// <summary>
    /// Spawn points already handed out.
    /// </summary>
    protected List<ArenaSpawnPoint> alreadySpawnedPoints;

    protected Vector3 exitPoint;

    /// <summary>
    /// The spawn points not yet handed out.
    /// </summary>
    protected List<ArenaSpawnPoint> spawnPoints
    {
        get { return _spawnPoints.Except(alreadySpawnedPoints).ToList(); }
    }

    /// <summary>
    /// The pathfinding grid laid over the map, which spans it.
    /// </summary>
    private Pathfinding.GridGraph grid
    {
        get { return map.GetComponent<AstarPath>().astarData.gridGraph; }
    }

    public override Vector2 MapSize
    {
        get { return new Vector2(grid.width, grid.depth) * grid.nodeSize; }
    }

    public override int NumberOfRooms
    {
        get { return 1; }
    }

    public override Bounds LevelBounds
    {
        get { return new Bounds(MapCenter, MapSize); }
    }

    public override Bounds SpawnBounds
    {
        get { return LevelBounds; }
    }

    public override Vector3 MapCenter
    {
        get { return grid.center; }
    }

    /// <summary>
    /// The map's top left corner, as a procedural map's origin.
    /// </summary>
    public override Vector3 MapOrigin
    {
        get { return MapCenter + new Vector3(-MapSize.x / 2f, MapSize.y / 2f, 0); }
    }

    public override IEnumerable<Transform> RoomObjects
    {
        get { return new[] { map.transform }; }
    }

    /// <summary>
    /// The squad comes in at the map's first player spawn point; rewards are placed relative to it
    /// during setup.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _spawnPoints = FindObjectsOfType<ArenaSpawnPoint>().ToList();
        alreadySpawnedPoints = new List<ArenaSpawnPoint>();
        if (map == null)
        {
            map = FindObjectOfType<TiledMap>();
        }
        ArenaSpawnPoint entry = _spawnPoints.FirstOrDefault(s => s.CompareTag("PlayerSpawnPoint"));
        if (entry != null)
        {
            entryPoint = entry.transform.position;
        }
    }

    /// <summary>
    /// Spawns one enemy per spawn point, pairing assets and points in order, and registers them
    /// as one pod.
    /// </summary>
    protected List<Character> spawnEnemies(List<CharacterAsset> assets, List<ArenaSpawnPoint> points)
    {
        List<Character> pod = new List<Character>();
        for (int i = 0; i < assets.Count && i < points.Count; i++)
        {
            pod.Add(spawner.SpawnEnemy(assets[i], points[i].transform.position));
        }
        ArenaManager.AddPod(pod);
        return pod;
    }

    /// <summary>
    /// The squad on the free player spawn points nearest the entry point, one member per point.
    /// </summary>
    protected override void spawnTeam()
    {
        foreach (Character character in GameState.Team)
        {
            ArenaSpawnPoint point = spawnPoints.Where(s => s.CompareTag("PlayerSpawnPoint"))
                .OrderBy(s => (s.transform.position - entryPoint).sqrMagnitude).FirstOrDefault();
            if (point == null)
            {
                Debug.LogWarningFormat("no player spawn point left for {0}", character.Name);
                break;
            }
            alreadySpawnedPoints.Add(point);
            spawner.SpawnPlayer(character, point.transform.position);
        }
    }

    /// <summary>
    /// A hand-made map brings its enemies in through spawnEnemies; it has no boss of its own.
    /// </summary>
    protected override void spawnBoss()
    {
    }

    protected override void themeMission(Mission mission)
    {
        themeRoom(map, mission.Theme);
        Events.instance.Raise(new WindowConfigEvent { Window = mission.Theme.Window });
    }

    /// <summary>
    /// The map has one place for the sub: its exit point.
    /// </summary>
    protected override Vector3 getSubLocation(bool isExit)
    {
        return exitPoint;
    }

    /// <summary>
    /// Entering the sub ends a FindSub step.
    /// </summary>
    protected override void onEnterSubComplete()
    {
        if (mission.CurrentStep == Scenario.Goal.FindSub)
        {
            mission.Scenario.IncrementStep();
            Events.instance.Raise(new MissionStepEvaluateEvent { Mission = mission });
        }
    }
}
