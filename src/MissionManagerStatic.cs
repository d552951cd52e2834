using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;

/// <summary>
/// Base of the managers that run a mission on a hand-made map: it finds the map's spawn points,
/// and once the scene has loaded it sets the mission up, places the team and the enemies, starts
/// the scene and begins watching the mission.
/// </summary>
public abstract class MissionManagerStatic : MonoBehaviour
{
    protected Mission mission;

    protected TiledMap map;

    protected SpawnManager spawner;

    /// <summary>
    /// Every spawn point on the map.
    /// </summary>
    protected List<ArenaSpawnPoint> _spawnPoints;

    /// <summary>
    /// Spawn points already handed out.
    /// </summary>
    protected List<ArenaSpawnPoint> alreadySpawnedPoints;

    protected Vector3 entryPoint;

    protected Vector3 exitPoint;

    protected Vector3 lootPoint;

    protected GameObject goal;

    protected Character companion;

    protected MissionReward primaryLoot;

    /// <summary>
    /// The spawn points not yet handed out.
    /// </summary>
    protected List<ArenaSpawnPoint> spawnPoints
    {
        get { return _spawnPoints.Except(alreadySpawnedPoints).ToList(); }
    }

    protected virtual void Awake()
    {
        _spawnPoints = FindObjectsOfType<ArenaSpawnPoint>().ToList();
        alreadySpawnedPoints = new List<ArenaSpawnPoint>();
        if (map == null)
        {
            map = FindObjectOfType<TiledMap>();
        }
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

    protected virtual void onSceneWasLoaded(SceneWasLoadedEvent e)
    {
        mission = GameState.CurrentMission;
        StartCoroutine(SpawnAndStart());
    }

    /// <summary>
    /// Waits for the object pools, builds the mission, places the team and the enemies, rescans
    /// the pathfinding graph, starts the scene and starts watching the mission.
    /// </summary>
    protected virtual IEnumerator SpawnAndStart()
    {
        yield return null;

        while (!PoolManager.PoolPopulated)
        {
            yield return null;
        }

        yield return StartCoroutine(SetupMission());

        spawnTeam();
        spawnEnemies();

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }

        startScene();
        StartMonitoring();
    }

    public abstract IEnumerator SetupMission();

    public abstract void StartMonitoring();

    protected abstract void spawnEnemies();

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

    protected virtual void spawnTeam()
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected virtual void startBattle()
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }

    protected void spawnGoalObject(Scenario.Goal stepGoal)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// Tells the scene's listeners that the scene has started.
    /// </summary>
    protected void startScene()
    {
        Events.instance.Raise(new SceneStartEvent());
    }

    protected void themeMission(Mission mission)
    {
        themeRoom(map, mission.Theme);
        Events.instance.Raise(new WindowConfigEvent { Window = mission.Theme.Window });
    }

    protected void themeRoom(TiledMap map, Theme theme)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }

    protected void updateLightColor(Color color)
    {
        throw new NotImplementedException("Launch a mission and set up the arena");
    }
}
