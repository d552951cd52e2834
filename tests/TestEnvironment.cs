using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the engine stand-in's persistent data (PlayerPrefs, saves) at a fresh temporary folder,
/// and holds the set-up and helpers the test classes share.
/// </summary>
public static class TestEnvironment
{
    static bool done;

    /// <summary>
    /// Runs when the test assembly loads, before any test can reach the persistent data folder.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void InitOnLoad()
    {
        Init();
    }

    public static void Init()
    {
        if (done)
            return;
        done = true;
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
    }

    /// <summary>
    /// A fresh world: no objects, the assets reloaded, no save files, and no mission or objective
    /// under way.
    /// </summary>
    public static void ResetWorld()
    {
        Init();
        Host.Reset();
        AssetFinder.Reset();
        DeleteSaves();
        GameState.CurrentMission = null;
        GameState.CurrentObjective = null;
    }

    public static void DeleteSaves()
    {
        foreach (string file in Directory.GetFiles(Application.persistentDataPath, GameSettings.GameSaveFile + "*"))
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// A pointer click on the object, as a mouse click on it would send.
    /// </summary>
    public static void Click(GameObject target)
    {
        ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// Runs frames until the condition holds, at most the given number; tells whether it holds.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, int frames = 900)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            Host.Step();
        }
        return condition();
    }

    /// <summary>
    /// Adds the events of the type raised from now on to the list.
    /// </summary>
    public static void Listen<T>(List<GameEvent> raised) where T : GameEvent
    {
        Events.instance.AddListener<T>(e => raised.Add(e));
    }

    /// <summary>
    /// Records the events of the type raised from now on; the listener is removed by the cleanup.
    /// </summary>
    public static List<T> Record<T>(List<Action> cleanup) where T : GameEvent
    {
        List<T> events = new List<T>();
        Events.EventDelegate<T> listener = e => events.Add(e);
        Events.instance.AddListener(listener);
        cleanup.Add(() => Events.instance.RemoveListener(listener));
        return events;
    }

    /// <summary>
    /// The member's shot kills the target (the battle has recorded the hit).
    /// </summary>
    public static void Kill(Character attacker, Character target)
    {
        target.SetStatValue(PlayerStat.Type.Health, 0);
        DamageEvent shot = new DamageEvent { Attacker = attacker, Target = target };
        shot.Summaries[target] = new DamageEvent.DamageSummary { Result = AttackResult.Hit, Damage = 5 };
        Events.instance.Raise(shot);
    }

    /// <summary>
    /// The member (or no one) kills every enemy left, and the squad's turns end until the battle
    /// is over.
    /// </summary>
    public static void WinBattle(Character member)
    {
        foreach (Character enemy in ArenaManager.GetEnemies("Player").Where(c => c.IsEnemyCharacter && !c.Dead).ToList())
        {
            if (member != null)
            {
                Kill(member, enemy);
            }
            enemy.SetStatValue(PlayerStat.Type.Health, 0);
        }
        for (int i = 0; i < 100 && BattleManager.InBattle; i++)
        {
            if (BattleManager.CurrentAttacker != null && BattleManager.CurrentAttacker.IsPlayerCharacter)
            {
                Events.instance.Raise(new ChooseEndTurnEvent { Character = BattleManager.CurrentAttacker });
            }
            Host.Frames(1);
        }
        Host.Frames(2);
        Xunit.Assert.False(BattleManager.InBattle);
    }

    /// <summary>
    /// Fills in the mission as one of the shipped station facility against the enemy grouping,
    /// gives its scenario the level seed and makes it current.
    /// </summary>
    public static Mission StationMission(Mission mission, EnemyGroupingAsset grouping, MissionEncounter.Outcome outcome, int seed)
    {
        FacilityAsset facility = AssetFinder.AllFacilities.First(f => f.ID == "station_storage");
        mission.Faction = grouping.Faction;
        mission.DifficultyLevel = grouping.Difficulty;
        mission.Asset = AssetFinder.AllMissions.First(a => a.name != GameSettings.TutorialAssetName);
        mission.Facility = facility;
        mission.RoomSetAsset = facility.RoomSet;
        mission.Theme = new Theme { Asset = facility.Theme, Window = new Window { EffectsAsset = MissionUtils.GetWindowEffect(MissionType.None, MapAreaType.None) } };
        mission.LightColor = Color.white;
        mission.EncounterOutcome = new MissionEncounter.ScriptOutcome { Outcome = outcome };
        mission.EnemyRoomAssets = grouping.Pod.ToList();
        mission.SecondaryRoomAssets = grouping.LargePod.ToList();
        mission.BossRoomAsset = grouping.Boss;
        new Scenario { Mission = mission }.LevelSeed = seed;
        GameState.CurrentMission = mission;
        return mission;
    }

    /// <summary>
    /// A fresh battle world on the 12x12 grid (Grid12): the game state of a new game, the battle and
    /// board managers, no alert, a fixed random seed; in the arena scene when inArena (the characters
    /// hand themselves to their panels only there).
    /// </summary>
    public static void StartBattleWorld(bool inArena)
    {
        Init();
        Host.Reset();
        AssetFinder.Reset();
        if (inArena)
        {
            Host.SceneBuilder = null;
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameSettings.ArenaScene);
        }
        AlertLevelManager.currentLevel = AlertLevel.None;
        UnityEngine.Random.InitState(7);

        Grid12();
        new GameObject("Game State").AddComponent<GameState>();
        GameState.instance.NewGame(0);
        new GameObject("Battle Manager").AddComponent<BattleManager>();
        new GameObject("Board Manager").AddComponent<BoardManager>();
    }

    /// <summary>
    /// Runs the cleanup, then clears the world; a fresh battle manager clears the battle's statics (no
    /// battle running) for the tests that follow.
    /// </summary>
    public static void EndBattleWorld(List<Action> cleanup)
    {
        foreach (Action action in cleanup)
        {
            action();
        }
        GameState.CurrentMission = null;
        Host.Reset();
        new GameObject("Battle Manager").AddComponent<BattleManager>();
        Host.Reset();
    }

    /// <summary>
    /// A 12x12 grid graph of unit cells from (0,0) to (12,12), not yet scanned.
    /// </summary>
    public static AstarPath Grid12()
    {
        AstarPath astar = new GameObject("Pathfinding").AddComponent<AstarPath>();
        Pathfinding.GridGraph graph = astar.astarData.gridGraph;
        graph.center = new Vector3(6f, 6f, 0f);
        graph.width = 12;
        graph.depth = 12;
        graph.nodeSize = 1f;
        graph.UpdateSizeFromWidthDepth();
        return astar;
    }
}
