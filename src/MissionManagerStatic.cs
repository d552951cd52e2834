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

        // The squad comes in at the map's first player spawn point; rewards are placed relative
        // to it during setup.
        ArenaSpawnPoint entry = _spawnPoints.FirstOrDefault(s => s.CompareTag("PlayerSpawnPoint"));
        if (entry != null)
        {
            entryPoint = entry.transform.position;
        }

        yield return StartCoroutine(SetupMission());

        spawnTeam();
        spawnEnemies();

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }

        startScene();
        startBattle();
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

    /// <summary>
    /// The squad on the free player spawn points nearest the entry point, one member per point.
    /// </summary>
    protected virtual void spawnTeam()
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
    /// The battle is ready: it starts with the squad joining as one group.
    /// </summary>
    protected virtual void startBattle()
    {
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = GameState.Team });
    }

    /// <summary>
    /// Marks what the step is about: the scenario's goal object for a Goal step, its first node for
    /// a Nodes step; other steps keep the goal set while placing the rewards.
    /// </summary>
    protected void spawnGoalObject(Scenario.Goal stepGoal)
    {
        GameObject found = null;
        if (stepGoal == Scenario.Goal.Goal)
        {
            found = GameObject.FindGameObjectWithTag(Tags.MissionGoal);
        }
        else if (stepGoal == Scenario.Goal.Nodes)
        {
            found = GameObject.FindGameObjectWithTag(Tags.MissionNode);
        }
        if (found != null)
        {
            goal = found;
        }
        Debug.LogFormat("goal {0}: {1}{2}", stepGoal, mission.CurrentGoal, goal != null ? " at " + goal.transform.position : "");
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
}
