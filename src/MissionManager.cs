using System;
using System.Collections;
using System.Collections.Generic;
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

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }

        StartMonitoring();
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
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected virtual void spawnTeam()
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected virtual void spawnGoalObject(Scenario.Goal stepGoal)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected void setExitPoints()
    {
        throw new NotImplementedException("Arena interactions and the mission's end: loot, companions, nodes, evac, summary and rewards");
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

    protected void themeRoom(TiledMap map, Theme theme)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected void updateLightColor(Color color)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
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
