/*
 * Tests arena play and the mission's end from start to finish. The constructor sets
 * Host.SceneBuilder so that loading the arena scene creates the prefabs listed in arena and
 * loading the base scene creates the base canvas. It then starts a new game and prepares the first
 * offered objective with the base team and first sub, marked active and current. loadArena builds
 * a station mission, raises LoadSceneEvent and runs frames. The tests then play by raising events,
 * clicking widgets found through root<T>, and calling walkTo, WinBattle and Kill. Most tests end
 * by asserting that Host.Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Arena interactions and the mission's end: loot from a container into the
/// squad's haul, evac once the goal is done with the summary, experience and credits settled, and
/// the rules they rest on. The arena is the procedural one (ProceduralManager) with the loot window
/// and the mission end modal beside it; the objective is one the new game offers.
/// </summary>
public class MissionEndTests
{
    /// <summary>
    /// Events collected by Listen; every test starts with a new empty list.
    /// </summary>
    private readonly List<GameEvent> raised = new List<GameEvent>();
    /// <summary>
    /// The objective the missions are played under. Final missions link to it, and credit, status
    /// and team assertions read it.
    /// </summary>
    private readonly Objective objective;
    /// <summary>
    /// Read by the builder lambda when the scene loads, not when the constructor runs, so a test
    /// can replace it before calling loadArena.
    /// </summary>
    private string[] arena = { "Prefabs/Arena/Arena", "Prefabs/Arena/Interactions", "Prefabs/Arena/MissionEnd", "Scenes/Arena/Menu" };

    public MissionEndTests()
    {
        TestEnvironment.ResetWorld();
        // Scene names other than the arena and base scenes build nothing.
        Host.SceneBuilder = name =>
        {
            if (name == GameSettings.ArenaScene)
            {
                foreach (string path in arena)
                {
                    Object.Instantiate(Resources.Load<GameObject>(path));
                }
            }
            else if (name == GameSettings.BaseScene)
            {
                Object.Instantiate(Resources.Load<GameObject>("Scenes/Base/Canvas"));
            }
        };
        // A GameManager is made so scene loads go through it and CurrentSceneName can be read
        // after returning to base.
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
        objective = GameState.Objectives.First();
        // The objective gets the whole base team and the first sub, and becomes the current one,
        // before any mission is loaded.
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        objective.Inventory.AddSub(GameState.BaseInventory.Subs.First());
        objective.Active = true;
        GameState.CurrentObjective = objective;
    }

    // ---- played ----

    [Fact]
    public void ASquadMemberReachingAContainerOpensItAndCollectingPutsItsLootInTheSquadsHaul()
    {
        Mission mission = loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        // Listening starts after the load, so only events from the collection are caught.
        Listen<CollectLootEvent>(raised);
        // The first container that holds loot. The test expects exactly one reward in it.
        LootContainer container = Object.FindObjectsOfType<LootContainer>().First(c => c.Loot != null);
        MissionReward reward = container.Loot.Rewards.Single();
        Character member = GameState.Team.First();

        // walkTo puts the member one unit to the right of the container and reports a finished
        // move, and that should open the container window.
        walkTo(member, container.Center + Vector3.right);
        Transform window = root<ContainerUI>().Find("Container");
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(container.Name, window.Find("Name").GetComponent<TextMeshProUGUI>().text);
        // Collect must close the window, move the reward into LootPickedUp, raise CollectLootEvent
        // for this container and clear its Loot.
        Click(window.Find("Collect").gameObject);

        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(new[] { reward }, mission.LootPickedUp);
        Assert.Same(container, raised.OfType<CollectLootEvent>().Single().Container);
        Assert.Null(container.Loot);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AContainersWindowShowsTheTierStatsOfTheEquipmentItHolds()
    {
        // Only the interactions prefab is loaded, with no arena. The container is built by hand
        // with a single weapon reward.
        GameObject interactions = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Interactions"));
        IEquipment weapon = Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.Type == EquipmentType.Weapon), CharacterBody.GenderType.None);
        LootContainer container = new GameObject("Locker").AddComponent<LootContainer>();
        container.Name = "Locker";
        container.Loot = new LootContainer.LootContents();
        container.Loot.Rewards.Add(new MissionReward { Type = MissionReward.RewardType.Equipment, Equipment = weapon });

        Events.instance.Raise(new OpenContainerEvent { Container = container });
        Host.Frames(2);

        // The Tier rows must be exactly Attack, Range and Ammo in this order, with the weapon's
        // display values.
        StatDisplay[] rows = interactions.transform.Find("Container/Tier").GetComponentsInChildren<StatDisplay>();
        PlayerStat.Type[] shown = { PlayerStat.Type.Attack, PlayerStat.Type.Range, PlayerStat.Type.Ammo };
        Assert.Equal(shown, rows.Select(r => r.Stat));
        Assert.Equal(shown.Select(s => ((IStats)weapon).GetStatDisplayValue(s)), rows.Select(r => r.CurrentValue));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheLoadingScreenOfARetriedMissionShowsTheToughestEnemySpotted()
    {
        Mission mission = loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        GameObject loading = Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/LoadingModal"));
        List<Character> spotted = mission.EnemyRoomAssets.Take(2).Select(a => new CharacterAssembly { Asset = a }.GetEnemyCharacter()).ToList();
        // The second enemy is made one level above the first, for example 4 against 3, so the
        // screen must name spotted[1].
        spotted[1].GameStats.Level = spotted[0].Level + 1;
        GameState.instance.EnemiesSpotted.AddRange(spotted);

        Events.instance.Raise(new ShowLoadingEvent());
        Host.Frames(15);

        Transform enemy = loading.transform.Find("Loading/Enemy");
        Assert.True(enemy.gameObject.activeInHierarchy);
        Assert.Equal(spotted[1].Name, enemy.Find("Name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(AssetFinder.AllFactions.First(f => f.Faction == mission.Faction).Name, enemy.Find("Faction").GetComponent<TextMeshProUGUI>().text);
        Assert.NotEmpty(enemy.Find("Portrait").GetComponentsInChildren<PortraitPart>());
        // A retry after the loading screen is shown must hide its Loading panel within 30 frames.
        Events.instance.Raise(new RetryMissionEvent { Mission = mission });
        Host.Frames(30);
        Assert.False(loading.transform.Find("Loading").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EvacAfterTheGoalShowsTheSummaryAndSettlesExperienceAndCredits()
    {
        // Only a Final mission is linked to the objective in loadArena, so only then can evac
        // complete the objective.
        Mission mission = loadArena(MissionEncounter.Outcome.Eliminate, MissionType.Final);
        int credits = GameState.BaseInventory.Credits;
        // With base credits 100, StartBonus 50 and CompleteBonus 200, the base must end with 350
        // after Continue.
        objective.Inventory.Credits = objective.StartBonus;
        Character member = GameState.Team.First();
        int experience = member.Experience;
        // The first enemy still present must appear in the member's Kills after WinBattle(member).
        Character enemy = enemies().First();

        WinBattle(member);
        Transform evac = root<BattleSummaryModal>().Find("Exits/Evac");
        Assert.True(evac.gameObject.activeSelf);
        Click(evac.gameObject);
        Host.Frames(5);

        Transform summary = root<BattleSummaryModal>().Find("Summary");
        Assert.True(summary.gameObject.activeSelf);
        Assert.Equal("Mission Complete", summary.Find("Title").GetComponent<TextMeshProUGUI>().text);
        // Experience is recorded per character at the summary, but it is not yet added to the
        // member.
        Mission.Experience earned = mission.Experiences[member];
        Assert.Contains(enemy, earned.Kills);
        Assert.True(earned.XP > 0);

        // Continue goes back to the base scene. Only then is XP added, the objective marked
        // Completed and paid out, and CurrentObjective cleared.
        Click(summary.Find("Continue").gameObject);
        Host.Frames(5);

        Assert.Equal(GameSettings.BaseScene, GameManager.CurrentSceneName);
        Assert.Equal(experience + earned.XP, member.Experience);
        Assert.Equal(Objective.Status.Completed, objective.ObjectiveStatus);
        Assert.Equal(credits + objective.StartBonus + objective.CompleteBonus, GameState.BaseInventory.Credits);
        Assert.Null(GameState.CurrentObjective);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheArenasMenuShowsTheMissionTheSettingsAndTheSaveSlots()
    {
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Mission });
        Host.Frames(10);

        Transform menu = root<MainMenu>();
        List<Transform> tabs = menu.Find("Tabs").Cast<Transform>().ToList();
        // The tab order is fixed here, and the indices 3 and 5 below depend on it.
        Assert.Equal(new[] { "Mission", "Team", "Help", "Settings", "Gameplay", "Saves", "Enemies" }, tabs.Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        // The mission name is the CodeName that loadArena gives.
        Assert.Equal("Test Mission", menu.Find("Mission/Name").GetComponent<TextMeshProUGUI>().text);

        Click(tabs[3].gameObject);
        Host.Frames(10);
        Assert.True(menu.Find("Settings").gameObject.activeSelf);
        Assert.Equal(Settings.DoScreenshake, menu.Find("Settings/Screenshake").GetComponent<UnityEngine.UI.Toggle>().isOn);

        Click(tabs[5].gameObject);
        Host.Frames(10);
        // One child for each save slot.
        Assert.Equal(GameState.instance.SaveSlots.Length, menu.Find("Saves/Slots").childCount);
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }

    // The buttons beside the closed menu open it, each on its own tab.
    [Fact]
    public void TheArenasMenuHelpSettingsAndLootButtonsOpenTheMenuOnTheirTabs()
    {
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        // The arena's menu buttons are siblings of FollowModeStateUI, so their common parent is
        // used.
        Transform arenaMenu = root<FollowModeStateUI>().parent;

        // Each pair is a button name and the tab it should open; Menu opens Saves and Loot opens
        // Mission.
        foreach (string[] button in new[] { new[] { "Menu", "Saves" }, new[] { "Help", "Help" }, new[] { "Settings", "Settings" }, new[] { "Loot", "Mission" } })
        {
            Click(arenaMenu.Find(button[0]).gameObject);
            Host.Frames(10);
            Assert.True(arenaMenu.Find("MainMenu/" + button[1]).gameObject.activeInHierarchy);
            // The menu is closed between buttons, so each button opens it from closed.
            Events.instance.Raise(new HideMenuEvent());
            Host.Frames(2);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RestartAsksFirstThenOpensTheMissionsLoadoutInTheBaseWhoseLaunchPlaysItAgainWithTheSameSeed()
    {
        // The loading modal is made before the arena. Its Loading panel is checked after the
        // restart's scene changes.
        Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/LoadingModal"));
        Events.instance.Raise(new SetGameModeEvent { GameMode = GameMode.Easy });
        Mission mission = loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        // The entry room's coordinate is kept, so the relaunched mission can be checked for the
        // same layout.
        Vector2? entry = Object.FindObjectOfType<ProceduralManager>().RoomMap.GetRoom(Room.Type.Entry).MapCoordinate;
        Click(root<BattleSummaryModal>().Find("Exits/Abort").gameObject);
        Host.Frames(5);

        GameObject summary = root<BattleSummaryModal>().gameObject;
        // Restart must ask first. IsRetry is set only once OK is clicked in the confirm modal.
        Click(summary.transform.Find("Summary/Restart").gameObject);
        Transform confirm = root<ConfirmModal>();
        Assert.Equal("Are you sure you want to restart the mission? All progress will be lost.", confirm.Find("Modal/Message").GetComponent<TextMeshProUGUI>().text);
        Click(confirm.Find("Modal/OK").gameObject);
        Assert.True(GameState.instance.IsRetry);
        Host.Frames(240);

        // Unity's overloaded == makes a destroyed object compare equal to null, which Assert.Null
        // would not detect.
        Assert.True(summary == null);
        Assert.Same(mission, GameState.CurrentMission);
        Assert.False(root<LoadingModal>().Find("Loading").gameObject.activeSelf);
        Transform loadout = root<MissionLauncher>();
        Assert.True(loadout.gameObject.activeInHierarchy);
        // Launch clears IsRetry at once, before any frame runs.
        Click(loadout.Find("Launch").gameObject);
        Assert.False(GameState.instance.IsRetry);
        Host.Frames(20);

        Assert.Equal(entry, Object.FindObjectOfType<ProceduralManager>().RoomMap.GetRoom(Room.Type.Entry).MapCoordinate);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AMissionOnTheStaticMapOffersAbortAndItsSummary()
    {
        // The static map scene and the mission-end prefab replace the procedural arena for this
        // test only.
        arena = new[] { "Scenes/Arena/Static", "Prefabs/Arena/MissionEnd" };
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);

        Transform abort = root<BattleSummaryModal>().Find("Exits/Abort");
        Assert.True(abort.gameObject.activeSelf);
        Click(abort.gameObject);
        Host.Frames(5);
        Assert.Equal("Mission Aborted", root<BattleSummaryModal>().Find("Summary/Title").GetComponent<TextMeshProUGUI>().text);
    }

    // ---- the rules ----

    [Fact]
    public void AnAbortForfeitsTheObjectivesStartBonus()
    {
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        int credits = GameState.BaseInventory.Credits;
        // StartBonus plus 30 is in the squad's purse. Abort forfeits the bonus, so the base gains
        // only 30.
        objective.Inventory.Credits = objective.StartBonus + 30;

        Transform abort = root<BattleSummaryModal>().Find("Exits/Abort");
        Assert.True(abort.gameObject.activeSelf);
        Click(abort.gameObject);
        Host.Frames(5);
        // With the offer full, no new objective takes the goal area over.
        while (GameState.Objectives.Count <= GameSettings.MaxObjectives)
        {
            GameState.Objectives.Add(GameState.Objectives.Last());
        }
        Click(root<BattleSummaryModal>().Find("Summary/Continue").gameObject);
        Host.Frames(5);

        Assert.Equal(Objective.Status.Aborted, objective.ObjectiveStatus);
        Assert.Equal(credits + 30, GameState.BaseInventory.Credits);
        // After the abort, the goal map area must be left with no objective.
        Assert.Null(objective.GoalMapArea.Objective);
    }

    [Fact]
    public void ALoadOrAQuitToTheTitleEndsAPendingRetry()
    {
        // A retry raised with no mission must still be cleared by a Continue load of slot 0.
        Events.instance.Raise(new RetryMissionEvent());
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.Continue, SaveSlot = 0 });
        Assert.False(GameState.instance.IsRetry);

        Events.instance.Raise(new RetryMissionEvent());
        // QuitEvent must clear a pending retry in the same way.
        Events.instance.Raise(new QuitEvent());
        Assert.False(GameState.instance.IsRetry);
    }

    [Fact]
    public void AfterTheLootWindowIsCancelledTheBoardTakesClicksAgain()
    {
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        // The input component is added after the arena load, and Host.Press drives it.
        new GameObject("Input").AddComponent<InputConsolidated>();
        LootContainer container = Object.FindObjectsOfType<LootContainer>().First(c => c.Loot != null);
        walkTo(GameState.Team.First(), container.Center + Vector3.right);
        Transform window = root<ContainerUI>().Find("Container");
        Assert.True(window.gameObject.activeSelf);

        Host.Press(GameActions.UICancel);
        Host.Frames(2);
        Assert.False(window.gameObject.activeSelf);
        // No panel takes the input: the game layer listens, and a click on the board walks the member there.
        Character member = GameState.Team.First();
        // MousePosition is set and frames are run before the click, so the input reads the new
        // position.
        Vector3 to = member.Position + Vector3.right;
        Host.MousePosition = to;
        Host.Frames(3);
        Host.Press(GameActions.MouseLeftClick);
        // Unity's Vector3 == compares within a small tolerance. RunUntil must see the member
        // arrive.
        Assert.True(RunUntil(() => member.Position == to));
    }

    [Fact]
    public void AFindItemMissionWaitsUntilItsItemIsCollected()
    {
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Faction != Character.Faction.Turrets);
        Mission mission = StationMission(new Mission { ID = "test", CodeName = "Test Mission" }, grouping, MissionEncounter.Outcome.FindItem, 7);
        // The mission is handed to the LoadoutMission prefab with SetMission instead of going
        // through loadArena. Single expects exactly one reward, the item to find.
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/LoadoutMission")).SendMessage("SetMission", mission);
        MissionReward item = mission.Rewards.Single();
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ArenaScene });
        Host.Frames(20);
        // The mission starts at Investigate, and collecting the item must move it on to Escape.
        Assert.Equal(Scenario.Goal.Investigate, mission.CurrentStep);

        LootContainer container = Object.FindObjectsOfType<LootContainer>().Single(c => c.Loot != null && c.Loot.Rewards.Contains(item));
        walkTo(GameState.Team.First(), container.Center + Vector3.right);
        Click(root<ContainerUI>().Find("Container/Collect").gameObject);

        Assert.Equal(Scenario.Goal.Escape, mission.CurrentStep);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AMissionEndedCountsAmongThosePlayedInTheSave()
    {
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        Click(root<BattleSummaryModal>().Find("Exits/Abort").gameObject);
        Host.Frames(5);
        Click(root<BattleSummaryModal>().Find("Summary/Continue").gameObject);
        Host.Frames(5);

        // Continue after an abort must have saved to slot 0, because reloading shows one mission
        // played.
        GameState.instance.LoadGame(0);
        Assert.Equal(1, GameState.BaseInventory.Stats.Missions);
    }

    [Fact]
    public void ABossKilledGivesDoubleItsExperience()
    {
        Mission mission = loadArena(MissionEncounter.Outcome.Boss, MissionType.None);
        Character member = GameState.Team.First();
        Character boss = enemies().Single(e => e.IsBoss);

        Kill(member, boss);
        // WinBattle(null) ends the fight without giving an extra kill to anyone, so the boss is
        // the only kill.
        WinBattle(null);
        Click(root<BattleSummaryModal>().Find("Exits/Evac").gameObject);
        Host.Frames(5);

        Mission.Experience earned = mission.Experiences[member];
        Assert.Equal(new[] { boss }, earned.Kills);
        // With DifficultyLevel 2, HitXpEarned 10 and boss XP 40, the expected total is 20 + 10 +
        // 80 = 110.
        int baseAward = (int)mission.DifficultyLevel * GameSettings.HitXpEarned;
        Assert.Equal(baseAward + GameSettings.HitXpEarned + 2 * boss.Asset.XP, earned.XP);
    }

    [Fact]
    public void TheSubRevivesNoMoreOfTheDeadThanBalancingAllows()
    {
        // Easy mode is set before loading. The assertion below shows it gives a revive count of 1.
        Events.instance.Raise(new SetGameModeEvent { GameMode = GameMode.Easy });
        loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        List<Character> team = GameState.Team.ToList();
        team[1].SetStatValue(PlayerStat.Type.Health, 0);
        // Two members die, one more than can be revived.
        team[2].SetStatValue(PlayerStat.Type.Health, 0);
        Assert.Equal(1, Balancing.PlayerReviveCount);

        WinBattle(null);
        Click(root<BattleSummaryModal>().Find("Exits/Evac").gameObject);
        Host.Frames(5);
        Transform revive = root<BattleSummaryModal>().Find("Revive");
        Assert.True(revive.gameObject.activeSelf);
        Assert.Equal("1", revive.Find("Count").GetComponent<TextMeshProUGUI>().text);
        // The first dead member is picked and then confirmed with Choose.
        Click(revive.GetComponentsInChildren<ItemTargetButton>().First().gameObject);
        Click(revive.Find("Choose").gameObject);
        Host.Frames(120);

        Assert.False(revive.gameObject.activeSelf);
        Assert.True(root<BattleSummaryModal>().Find("Summary").gameObject.activeSelf);
        Assert.Equal(1, team.Count(c => c.Dead));
        Click(root<BattleSummaryModal>().Find("Summary/Continue").gameObject);
        Host.Frames(5);
        // After Continue, the objective keeps two members and lists the one still dead as lost.
        Assert.Equal(2, objective.Inventory.Team.Count);
        Assert.Single(objective.Inventory.Lost);
    }

    [Fact]
    public void EvacIsRefusedBeforeTheGoal()
    {
        Mission mission = loadArena(MissionEncounter.Outcome.Eliminate, MissionType.None);
        MissionManager manager = Object.FindObjectOfType<MissionManager>();

        // Before the goal, Evac is hidden, and calling it directly also does nothing: no summary
        // and no experience. Abort stays allowed.
        Assert.Equal(Scenario.Goal.Eliminate, mission.CurrentStep);
        Assert.False(root<BattleSummaryModal>().Find("Exits/Evac").gameObject.activeSelf);
        manager.Evac();
        Host.Frames(5);

        Assert.False(root<BattleSummaryModal>().Find("Summary").gameObject.activeSelf);
        Assert.Empty(mission.Experiences);
        Assert.True(manager.CanAbort);
    }

    // ---- helpers ----

    /// <summary>
    /// A mission of the shipped station facility against the first enemy grouping (with its
    /// boss), made current and played in the arena.
    /// </summary>
    private Mission loadArena(MissionEncounter.Outcome outcome, MissionType type)
    {
        // Every call uses the first grouping that is not turrets and the same final argument, so
        // repeated loads build the same mission.
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Faction != Character.Faction.Turrets);
        Mission mission = StationMission(new Mission
        {
            ID = "test",
            CodeName = "Test Mission",
            MissionType = type,
            Objective = type == MissionType.Final ? objective : null
        }, grouping, outcome, 7);
        // The scene load triggers Host.SceneBuilder, and 20 frames let the arena finish setting up
        // before the mission is returned.
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ArenaScene });
        Host.Frames(20);
        Assert.Empty(Host.Exceptions);
        return mission;
    }

    private static List<Character> enemies()
    {
        // Only enemies that still have a scene object are returned.
        return ArenaManager.GetTeam("Enemy").Where(c => c.Object != null).ToList();
    }

    /// <summary>
    /// The member ends a walk at the point.
    /// </summary>
    private static void walkTo(Character member, Vector3 point)
    {
        // The member is moved instantly, then a finished move with an empty Move is reported, so
        // anything that reacts at the end of a walk runs.
        member.Object.transform.position = point;
        Events.instance.Raise(new MoveCompletedEvent { Character = member, Move = new Move() });
        Host.Frames(2);
    }

    private static Transform root<T>() where T : Component
    {
        // Returns the first active object of that type. If there is none, .transform throws.
        return Object.FindObjectOfType<T>().transform;
    }
}
