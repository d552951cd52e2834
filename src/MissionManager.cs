using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;

/// <summary>
/// Base of the managers that build a mission's level at run time. Once the scene has loaded it
/// sets the mission up, places the team, the enemies and the boss, and starts watching the
/// mission; it also offers the ways out of the mission (evac, abort, leave).
/// </summary>
public abstract class MissionManager : MonoBehaviour, IMission
{
    [SerializeField] protected GameObject levelParent;

    [SerializeField] protected GameObject exitPointPrefab;

    protected Mission mission;

    protected SpawnManager spawner;

    protected Character boss;

    protected Character companion;

    protected MissionReward primaryLoot;

    protected Vector3 entryPoint;

    protected Vector3 goalPoint;

    protected Vector3 lootPoint;

    protected GameObject goal;

    protected List<GameObject> exitPoints;

    public Mission CurrentMission
    {
        get { return mission; }
    }

    public bool CanEvac { get; protected set; }

    public bool CanAbort { get; protected set; }

    public bool CanLeave { get; protected set; }

    public abstract Vector2 MapSize { get; }

    public abstract int NumberOfRooms { get; }

    public abstract Bounds LevelBounds { get; }

    public abstract Bounds SpawnBounds { get; }

    public abstract Vector3 MapCenter { get; }

    public abstract Vector3 MapOrigin { get; }

    public abstract IEnumerable<Transform> RoomObjects { get; }

    /// <summary>
    /// The object the level is built under; the manager's own object unless one is assigned.
    /// </summary>
    public virtual GameObject LevelParent
    {
        get { return levelParent; }
    }

    protected virtual void Awake()
    {
        if (levelParent == null)
        {
            levelParent = gameObject;
        }
        exitPoints = new List<GameObject>();
        spawner = FindObjectOfType<SpawnManager>();
    }

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<SceneWasLoadedEvent>(onSceneWasLoaded);
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<SceneWasLoadedEvent>(onSceneWasLoaded);
    }

    private void onSceneWasLoaded(SceneWasLoadedEvent e)
    {
        mission = GameState.CurrentMission;
        StartCoroutine(spawnAndStart());
    }

    /// <summary>
    /// Waits for the object pools, builds the level, places the team, the enemies and the boss,
    /// rescans the pathfinding graph and starts watching the mission.
    /// </summary>
    private IEnumerator spawnAndStart()
    {
        yield return null;

        while (!PoolManager.PoolPopulated)
        {
            yield return null;
        }

        yield return StartCoroutine(SetupMission());

        spawnTeam();
        spawnEnemies();
        spawnBoss();
        spawnGoalObject(mission.CurrentStep);

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }
        // The level is built: the scene's listeners (the minimap) start.
        Events.instance.Raise(new SceneStartEvent());

        StartMonitoring();
        startBattle();
    }

    /// <summary>
    /// The battle is ready: it starts with the squad members placed in the arena, each joining
    /// it; the enemies join as they are alerted.
    /// </summary>
    private void startBattle()
    {
        Debug.LogFormat("battle ready: {0}", mission.CurrentGoal);
        Events.instance.Raise(new StartBattleEvent());
        foreach (Character character in GameState.Team.Where(c => c.Object != null))
        {
            Events.instance.Raise(new JoinBattleEvent { Character = character });
        }
    }

    public abstract IEnumerator SetupMission();

    public abstract void StartMonitoring();

    protected abstract void spawnEnemies();

    protected abstract void spawnBoss();

    protected abstract void themeMission(Mission mission);

    /// <summary>
    /// Where the sub is placed: at the exit, or at the unlock.
    /// </summary>
    protected abstract Vector3 getSubLocation(bool isExit);

    /// <summary>
    /// Called once the team has entered the sub.
    /// </summary>
    protected abstract void onEnterSubComplete();

    /// <summary>
    /// Spawns the enemies in the room; the override spawns them even where the room would not
    /// hold any.
    /// </summary>
    protected void spawnEnemies(IEnumerable<CharacterAsset> assets, Room room, bool spawnOverride = false)
    {
        // Without the override the entry room and a room that already has its pod stay as they are.
        if (room == null || room.Map == null || (!spawnOverride && (room.HasEnemies || room.RoomType == Room.Type.Entry)))
        {
            return;
        }

        List<GameObject> points = Utils.FindWithTag(room.Map.gameObject, "Enemy Spawn Point").ToList();
        List<Character> pod = new List<Character>();
        foreach (CharacterAsset asset in assets.Where(a => a != null))
        {
            GameObject point = Utils.PopRandom(points);
            if (point == null)
            {
                Debug.LogWarningFormat("no enemy spawn point left in {0} room for {1}", room.RoomType, asset.Name);
                break;
            }
            point.tag = "Untagged";
            pod.Add(spawner.SpawnEnemy(asset, point.transform.position));
        }

        if (pod.Count > 0)
        {
            ArenaManager.AddPod(pod);
            room.HasEnemies = true;
            Debug.LogFormat("pod of {0} in {1} room at {2}", pod.Count, room.RoomType, room.MapCoordinate);
        }
    }

    /// <summary>
    /// The squad on the player spawn points nearest the entry point, one member per point.
    /// </summary>
    protected virtual void spawnTeam()
    {
        List<GameObject> points = Utils.FindWithTag(levelParent, "PlayerSpawnPoint")
            .OrderBy(p => (p.transform.position - entryPoint).sqrMagnitude).ToList();
        foreach (Character character in GameState.Team)
        {
            if (points.Count == 0)
            {
                Debug.LogWarningFormat("no player spawn point left for {0}", character.Name);
                break;
            }
            GameObject point = Utils.PopAt(points, 0);
            point.tag = "Untagged";
            spawner.SpawnPlayer(character, point.transform.position);
        }
    }

    /// <summary>
    /// Marks what the step is about: the scenario's goal object for a Goal step, its first node for
    /// a Nodes step; other steps have no object of their own.
    /// </summary>
    protected virtual void spawnGoalObject(Scenario.Goal stepGoal)
    {
        GameObject found = null;
        if (stepGoal == Scenario.Goal.Goal)
        {
            found = Utils.FindWithTag(levelParent, Tags.MissionGoal).FirstOrDefault();
        }
        else if (stepGoal == Scenario.Goal.Nodes)
        {
            found = Utils.FindWithTag(levelParent, Tags.MissionNode).FirstOrDefault();
        }
        if (found != null)
        {
            goal = found;
            goalPoint = found.transform.position;
        }
        Debug.LogFormat("goal {0}: {1}{2}", stepGoal, mission.CurrentGoal, found != null ? " at " + goalPoint : "");
    }

    /// <summary>
    /// The exit points now in the level.
    /// </summary>
    protected void setExitPoints()
    {
        exitPoints = Utils.FindWithTag(levelParent, Tags.Exit).ToList();
    }

    protected void destroyExitPoints()
    {
        foreach (GameObject exitPoint in exitPoints)
        {
            if (exitPoint != null)
            {
                Destroy(exitPoint);
            }
        }
        exitPoints.Clear();
    }

    /// <summary>
    /// ThemeAsset holds nothing a room reads yet, so the room only records its theme in the log.
    /// </summary>
    protected void themeRoom(TiledMap map, Theme theme)
    {
        if (map != null && theme != null && theme.Asset != null)
        {
            Debug.LogFormat("theme {0} on {1}", theme.Asset.name, map.name);
        }
    }

    /// <summary>
    /// The engine stand-in has no ambient light to set, so the colour is only logged.
    /// </summary>
    protected void updateLightColor(Color color)
    {
        Debug.LogFormat("light color {0}", color);
    }

    public void Evac()
    {
        throw new NotImplementedException("Arena interactions and the mission's end: loot, companions, nodes, evac, summary and rewards");
    }

    public void Abort()
    {
        throw new NotImplementedException("Arena interactions and the mission's end: loot, companions, nodes, evac, summary and rewards");
    }

    public void Leave()
    {
        throw new NotImplementedException("Arena interactions and the mission's end: loot, companions, nodes, evac, summary and rewards");
    }
}
