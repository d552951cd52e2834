/*
 * Integration tests that drive the game through the host loop: each test starts from a reset
 * world, a GameManager, a GameState with a new game, and a current objective whose inventory holds
 * the base team and the first shipped sub. A station mission is then made current, and the arena
 * scene is loaded, either directly or through the loadout's Launch button. Frames are stepped
 * before the procedurally built rooms, spawns, events and navigation are checked. The
 * constructor's scene builder instantiates the Arena prefab only for the arena scene, so any other
 * scene loads empty. Private fields are read or replaced through reflection where a test needs to
 * steer or inspect them.
 */
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Launch a mission and set up the arena: the launch from the mission loadout, the
/// procedural arena it builds, and the rules it rests on.
/// The missions are built the plainest way from the shipped data (a facility's room set, theme and
/// elements; the scenario from the encounter outcome), as the area map makes them.
/// </summary>
public class ArenaSetupTests
{
    /// <summary>
    /// Filled by Listen in each test, so its order records the order in which the events were
    /// raised.
    /// </summary>
    private readonly List<GameEvent> raised = new List<GameEvent>();

    public ArenaSetupTests()
    {
        TestEnvironment.ResetWorld();
        // Loading the arena scene builds it from the Arena prefab; any other name, the base scene
        // included, builds nothing.
        Host.SceneBuilder = name =>
        {
            if (name == GameSettings.ArenaScene)
            {
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Arena"));
            }
        };
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
        Objective objective = new Objective();
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        objective.Inventory.AddSub(new Sub { Asset = AssetFinder.AllSubs.First() });
        // Every test starts with this objective current.
        GameState.CurrentObjective = objective;
    }

    // ---- played from the launch button ----

    [Fact]
    public void LaunchFromTheLoadoutBuildsTheArenaWithTheTeamAndTheEnemiesReadyForBattle()
    {
        Mission mission = currentMission(MissionEncounter.Outcome.Eliminate, 7);
        // The listeners are attached before the click, so that events raised while the scene loads
        // are captured.
        Listen<StartBattleEvent>(raised);
        Listen<JoinBattleEvent>(raised);

        GameObject loadout = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/LoadoutMission"));
        loadout.SendMessage("SetMission", mission);
        Click(loadout.transform.Find("Launch").GetComponent<ButtonUI>().gameObject);
        // Twenty frames give the launch time to load the scene and set up the battle; every
        // assertion below runs after them.
        Host.Frames(20);

        Assert.Empty(Host.Exceptions);
        Assert.Equal(GameSettings.ArenaScene, GameManager.CurrentSceneName);
        ProceduralManager manager = Object.FindObjectOfType<ProceduralManager>();
        ProceduralMap map = manager.RoomMap;
        // One TiledMap is expected per room, so this count shows that every room of the generated
        // map was instantiated.
        Assert.Equal(map.TotalRooms, Object.FindObjectsOfType<TiledMap>().Length);

        Room entry = map.GetRoom(Room.Type.Entry);
        // A character's room is judged as the nearest room to its world position; each squad
        // member must be in the entry room.
        Assert.All(GameState.Team, c => Assert.Same(entry, map.GetClosestRoomToWorldPosition(c.Object.transform.position)));
        // Enemies whose Object is null are dropped, so only those that were spawned are checked.
        List<Character> enemies = ArenaManager.GetTeam("Enemy").Where(c => c.Object != null).ToList();
        Assert.NotEmpty(enemies);
        Assert.All(map.GetRooms(Room.Type.Enemy), r => Assert.True(r.HasEnemies));
        Assert.DoesNotContain(enemies, e => map.GetClosestRoomToWorldPosition(e.Object.transform.position) == entry);

        Assert.Single(raised.OfType<StartBattleEvent>());
        // There must be one join event per squad member, in the same order as GameState.Team.
        Assert.Equal(GameState.Team, raised.OfType<JoinBattleEvent>().Select(e => e.Character));
        // The battle must start before the first character joins it.
        Assert.True(raised.IndexOf(raised.OfType<StartBattleEvent>().First()) < raised.IndexOf(raised.OfType<JoinBattleEvent>().First()));
        // The node nearest the first squad member must be walkable, which shows that the
        // pathfinding graph covers the built rooms.
        Assert.True(AstarPath.active.GetNearest(GameState.Team[0].Object.transform.position).node.Walkable);
    }

    // The arena's window shows the mission's view, with fish swimming behind it.
    [Fact]
    public void TheArenasWindowSpawnsTheFishOfTheMissionsView()
    {
        currentMission(MissionEncounter.Outcome.Eliminate, 3);

        loadArena();

        Assert.InRange(Object.FindObjectsOfType<FishMovement>().Length, 3, 9);
    }

    // ---- the rules ----

    [Fact]
    public void EnemiesAndTurretsFollowTheScenariosSpawnPattern()
    {
        // Hostage: enemies near the cell, the second pod at the unlock.
        Mission mission = currentMission(MissionEncounter.Outcome.Hostage, 11);
        // This guards the premise: with the hostage outcome, the scenario must pick the near-cell
        // pattern before the room checks mean anything.
        Assert.Equal(Scenario.SpawnPattern.NearCell, mission.Scenario.EnemySpawnPattern);

        loadArena();

        ProceduralMap map = Object.FindObjectOfType<ProceduralManager>().RoomMap;
        Assert.True(map.GetRoom(Room.Type.Cell).HasEnemies);
        Assert.True(map.GetRoom(Room.Type.Unlock).HasEnemies);
        Assert.False(map.GetRoom(Room.Type.Loot).HasEnemies);
        Assert.False(map.GetRoom(Room.Type.Entry).HasEnemies);
    }

    [Fact]
    public void RetryIsOfferedAndLeadsBackToTheBaseOnlyWhenBalancingAllowsIt()
    {
        currentMission(MissionEncounter.Outcome.Eliminate, 3);
        // In Normal mode the button must hide itself as soon as it is added, so activeSelf is read
        // straight after AddComponent.
        Events.instance.Raise(new SetGameModeEvent { GameMode = GameMode.Normal });
        RestartMissionButton refused = new GameObject("Restart").AddComponent<RestartMissionButton>();
        Assert.False(refused.gameObject.activeSelf);

        Events.instance.Raise(new SetGameModeEvent { GameMode = GameMode.Easy });
        RestartMissionButton allowed = new GameObject("Restart").AddComponent<RestartMissionButton>();
        Assert.True(allowed.gameObject.activeSelf);
        Listen<OpenConfirmEvent>(raised);
        Click(allowed.gameObject);
        // This confirms the dialog by calling its action with true, which stands in for the player
        // pressing yes.
        raised.OfType<OpenConfirmEvent>().Single().Action(true);
        Host.Frames(20);

        Assert.Equal(GameSettings.BaseScene, GameManager.CurrentSceneName);
        Assert.True(GameState.instance.IsRetry);
    }

    [Fact]
    public void ADifficultyTheFactionHasNoEnemiesForIsRefused()
    {
        // The shipped groupings cover every difficulty for every faction: this one loses one.
        EnemyGroupingAsset grouping = enemyGrouping();
        // Picks another grouping of the same faction so that, once it is removed, that faction has
        // no enemies for its difficulty.
        EnemyGroupingAsset removed = AssetFinder.AllEnemyGroupings.First(g => g.Faction == grouping.Faction && g.Difficulty != grouping.Difficulty);
        Mission.Difficulty lacking = removed.Difficulty;
        // This replaces the private static array with one lacking the removed grouping; it must
        // happen before the mission is built.
        typeof(AssetFinder).GetField("allEnemyGroupings", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .SetValue(null, AssetFinder.AllEnemyGroupings.Where(g => g != removed).ToArray());
        Mission mission = currentMission(MissionEncounter.Outcome.Eliminate, 5);

        GameObject loadout = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/LoadoutMission"));
        loadout.SendMessage("SetMission", mission);
        DifficultyButton button = loadout.GetComponentsInChildren<DifficultyButton>().Single(b => difficultyOf(b) == lacking);
        Click(button.gameObject);

        // The refused button becomes non-interactable, and the mission keeps the difficulty and
        // enemy pod of the grouping it was built with.
        Assert.False(button.Interactable);
        Assert.Equal(grouping.Difficulty, mission.DifficultyLevel);
        Assert.Equal(grouping.Pod, mission.EnemyRoomAssets);
    }

    [Fact]
    public void AMissionAssetOfOneDifficultyRefusesAnotherAndAnAreaMapGivesNoneTheTutorials()
    {
        Mission mission = currentMission(MissionEncounter.Outcome.Eliminate, 5);
        // The mission is switched to the tutorial asset, whose own difficulty is the only one the
        // loadout may accept.
        mission.Asset = AssetFinder.AllMissions.Single(a => a.name == GameSettings.TutorialAssetName);
        Mission.Difficulty own = mission.Asset.Difficulty;

        GameObject loadout = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/LoadoutMission"));
        loadout.SendMessage("SetMission", mission);
        DifficultyButton other = loadout.GetComponentsInChildren<DifficultyButton>().First(b => difficultyOf(b) != own);
        Click(other.gameObject);

        Assert.False(other.Interactable);
        Assert.Equal(own, mission.DifficultyLevel);
        // Ten hostile areas, named area0 to area9, are each asked for their missions, and none may
        // use the tutorial asset.
        Assert.All(Enumerable.Range(0, 10).SelectMany(i => new MapArea { ID = "area" + i, MapAreaType = MapAreaType.Hostile, Direction = Vector2.right }.Missions),
            m => Assert.NotEqual(GameSettings.TutorialAssetName, m.Asset.name));
    }

    [Fact]
    public void TheHostageWaitsInTheCell()
    {
        Mission mission = currentMission(MissionEncounter.Outcome.Hostage, 11);
        // A level 1 character is built from the first companion and given as a reward, which makes
        // the arena place it as the hostage.
        Character hostage = new CharacterAssembly { Asset = AssetFinder.AllCompanions.First(), Level = 1 }.GetPlayerCharacter();
        mission.Rewards.Add(new MissionReward { Type = MissionReward.RewardType.Character, Character = hostage });

        loadArena();

        ProceduralMap map = Object.FindObjectOfType<ProceduralManager>().RoomMap;
        Assert.Same(map.GetRoom(Room.Type.Cell), map.GetClosestRoomToWorldPosition(hostage.Object.transform.position));

        // The cell's door keeps the squad out of talking reach until the cell lock opens it.
        Assert.True(Vector3.Distance(walkEnd(hostage), hostage.Position) > 1.5f);
        Object.FindObjectsOfType<ScenarioNode>().Single(n => n.IsLock).Activate();
        Assert.True(Vector3.Distance(walkEnd(hostage), hostage.Position) <= 1.5f);
    }

    [Fact]
    public void TheSameLevelSeedGivesTheSameLayout()
    {
        Mission mission = currentMission(MissionEncounter.Outcome.ComputerHack, 42);

        // Two builds from seed 42 must match room for room; changing only the level seed to 43
        // must change the layout.
        List<string> first = layout(mission);
        List<string> again = layout(mission);
        mission.Scenario.LevelSeed = 43;
        List<string> other = layout(mission);

        Assert.Equal(first, again);
        Assert.NotEqual(first, other);
    }

    // ---- helpers ----

    private static List<string> layout(Mission mission)
    {
        // Builds and initializes the map straight from the mission, without loading a scene. It
        // records each room's type and coordinate in map order, so a reordering also counts as a
        // different layout.
        ProceduralMap map = ProceduralMap.New(mission);
        map.Initialize();
        return map.Rooms.Select(r => r.RoomType + " " + r.MapCoordinate).ToList();
    }

    /// <summary>
    /// Where the board's path from the first squad member towards the character ends.
    /// </summary>
    private static Vector3 walkEnd(Character target)
    {
        Pathfinding.ABPath path = Pathfinding.ABPath.Construct(GameState.Team.First().Position, target.Position);
        AstarPath.StartPath(path);
        // The end is read right after StartPath, from the last point of the path's vectorPath.
        return path.vectorPath.Last();
    }

    private static EnemyGroupingAsset enemyGrouping()
    {
        // Turret groupings are skipped, so the chosen grouping always belongs to a faction of
        // ordinary enemies.
        return AssetFinder.AllEnemyGroupings.First(g => g.Faction != Character.Faction.Turrets);
    }

    /// <summary>
    /// A mission of the shipped station facility against the first enemy grouping, made current.
    /// </summary>
    private static Mission currentMission(MissionEncounter.Outcome outcome, int seed)
    {
        // Every test mission shares the same ID and code name; only the outcome and seed vary.
        return StationMission(new Mission { ID = "test", CodeName = "Test Mission" }, enemyGrouping(), outcome, seed);
    }

    private static void loadArena()
    {
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ArenaScene });
        // The twenty frames let the scene load, and any exception raised during them fails the
        // test here.
        Host.Frames(20);
        Assert.Empty(Host.Exceptions);
    }

    private static Mission.Difficulty difficultyOf(DifficultyButton button)
    {
        // Reads the button's private difficulty field, since the tests match buttons by the
        // difficulty they set.
        return (Mission.Difficulty)typeof(DifficultyButton).GetField("difficulty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(button);
    }
}
