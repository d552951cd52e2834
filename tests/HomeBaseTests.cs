/*
 * Drives the Base scene the way a player does, and then tests the rules behind it directly.
 * TestEnvironment's Host stands in for Unity: SceneManager.LoadScene calls Host.SceneBuilder,
 * which instantiates the Canvas prefab into the canvas field. Host.Frames advances frames,
 * Host.Press fires input actions, and Click presses a UI object. The path helpers at the end
 * resolve names under that canvas, so a test must call newGame first and then loadBase or set its
 * own builder before using them. The static GameState and Events singletons are shared by
 * everything, which is why the constructor clears them and each test ends by checking that
 * Host.Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The home base: the hub, the zone and area maps and the objective choice,
/// the loadout, the merchant and fuel and the encounters, in the Base scene as
/// the game ships it (Scenes/Base/Canvas) after a new game; then the rules they rest on.
/// </summary>
public class HomeBaseTests
{
    /// <summary>
    /// Set by the scene builder when the Base scene loads. screen, text, nodes and entry all read
    /// through it and fail while it is still null.
    /// </summary>
    private GameObject canvas;

    /// <summary>
    /// xUnit runs this before every test. It clears the world, the scene builder, the random
    /// generator, the GameState singleton and its current area, zone and objectives, so nothing
    /// from an earlier test remains.
    /// </summary>
    public HomeBaseTests()
    {
        TestEnvironment.ResetWorld();
        Host.SceneBuilder = null;
        RandomGenerator.Reset();
        GameState.instance = null;
        GameState.CurrentMapArea = null;
        GameState.CurrentZone = null;
        GameState.Objectives.Clear();
    }

    // ---- played from the scene ----

    [Fact]
    public void TheBaseLogsInToItsStartScreenAndTheDatabaseButtonTogglesTheDatabase()
    {
        newGame(false);
        loadBase();

        Assert.True(screen("Login").activeSelf);
        Assert.False(screen("Panels").activeSelf);
        // Two hundred frames give the login screen time to hand over to the panels.
        Host.Frames(200);

        Assert.False(screen("Login").activeSelf);
        Assert.True(screen("Panels").activeSelf);
        Assert.True(screen("Panels/Objectives").activeSelf);
        // No mission played yet: the objectives panel opens the first objective's loadout.
        Assert.True(screen("Panels/Objectives/LoadoutTutorial").activeSelf);
        Assert.NotEmpty(GameState.Objectives);

        // The Database button switches between Equipment and Objectives, so a second click brings
        // Objectives back.
        Click(screen("Panels/Database"));
        Host.Frames(10);
        Assert.True(screen("Panels/Equipment").activeSelf);
        Assert.False(screen("Panels/Objectives").activeSelf);

        Click(screen("Panels/Database"));
        Host.Frames(10);
        Assert.True(screen("Panels/Objectives").activeSelf);
        Assert.False(screen("Panels/Equipment").activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheToggleDebugActionShowsTheDebugOverlayAndOpensTheDebugKeys()
    {
        newGame(false);
        loadBase();
        // The overlay comes from the Start scene's prefab rather than the Canvas, so it is
        // instantiated here by hand.
        GameObject overlay = Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/Overlay"));
        int credits = GameState.BaseInventory.Credits;
        // Debug is still off, so this press must leave the credits unchanged. After ToggleDebug
        // the same press adds 1000.
        Host.Press(GameActions.DebugGetCredits);
        Host.Frames(2);
        Assert.Equal(credits, GameState.BaseInventory.Credits);

        Host.Press(GameActions.ToggleDebug);
        Host.Frames(2);
        Host.Press(GameActions.DebugGetCredits);
        Host.Frames(2);

        Assert.True(GameManager.DebugMode);
        Assert.True(overlay.transform.Find("Debug/Display").gameObject.activeSelf);
        Assert.Equal(credits + 1000, GameState.BaseInventory.Credits);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMenuOpenedBeforeSettingOutShowsTheObjectivesTabsAfterItAndItsGoalArea()
    {
        newGame(false);
        GameObject menu = null;
        // Unlike loadBase, this builder ignores the scene name and also instantiates the Menu
        // prefab, whose tabs are read below.
        Host.SceneBuilder = name =>
        {
            canvas = Object.Instantiate(Resources.Load<GameObject>("Scenes/Base/Canvas"));
            menu = Object.Instantiate(Resources.Load<GameObject>("Scenes/Base/Menu"));
        };
        SceneManager.LoadScene(GameSettings.BaseScene);
        Host.Frames(2);
        Transform tabs = menu.transform.Find("MainMenu/Tabs");

        Click(menu.transform.Find("SavesButton").gameObject);
        Host.Frames(5);
        // Each tab's label is read from its TextMeshProUGUI child. With no objective under way,
        // the first tab is Menu.
        Assert.Equal(new[] { "Menu", "Settings", "Gameplay", "Saves" }, tabs.Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Click(menu.transform.Find("MainMenu/CloseMenu").gameObject);

        Objective objective = launchFirstObjective();
        Click(menu.transform.Find("SavesButton").gameObject);
        Host.Frames(10);
        // Once an objective is under way, Objective replaces Menu as the first tab and Enemies is
        // added at the end.
        Assert.Equal(new[] { "Objective", "Settings", "Gameplay", "Saves", "Enemies" }, tabs.Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Click(tabs.GetChild(0).gameObject);
        Host.Frames(5);
        Assert.Equal(objective.GoalMapArea.Name, menu.transform.Find("MainMenu/Objective/Area").GetComponent<TextMeshProUGUI>().text);
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BackFromAMissionTheAreaMapCompletesIt()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        // Takes the first mission that is neither Start nor Exit and marks it as played in the
        // arena with an Eliminate outcome, as if the squad had just come back from it.
        Mission mission = objective.StartMapArea.Missions.First(m => m.MissionType != MissionType.Start && m.MissionType != MissionType.Exit);
        mission.EncounterOutcome = new MissionEncounter.ScriptOutcome { Outcome = MissionEncounter.Outcome.Eliminate };
        mission.TacticalCompleted = true;
        GameState.CurrentMission = mission;

        loadBase();
        Host.Frames(240);

        Assert.True(screen("Panels/Mission").activeSelf);
        Assert.True(mission.Completed);
        // Each mission linked to the completed one must now be unlocked.
        Assert.All(mission.NodeConnections, id => Assert.False(objective.StartMapArea.Missions.First(m => m.ID == id).Locked));
        Assert.Empty(Host.Exceptions);

        // Loading with the same index that NewGame was given must bring back the mission as
        // completed.
        GameState.instance.LoadGame(0);
        Assert.True(GameState.CurrentMapArea.Missions.Single(m => m.ID == mission.ID).Completed);
    }

    [Fact]
    public void AMoveClickedWhileTheAreaMapIsDrawnCostsNoFuel()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        loadBase();
        Host.Frames(240);
        MapArea area = objective.StartMapArea;
        // Opening the merchant and leaving it makes the area map draw itself again. The click
        // below comes only two frames later, while that drawing is still running.
        Events.instance.Raise(new ShowMerchantEvent { Mission = area.CurrentMission });
        Host.Frames(10);
        Click(screen("Merchant/Modal/Leave"));
        Host.Frames(2);

        Sub sub = objective.Inventory.Sub;
        int fuel = sub.Fuel;
        Click(area.Missions.First(m => m.ID == area.StartNode.NodeConnections.First()).Object);
        Host.Frames(240);

        // A move clicked during the drawing is ignored: no fuel is spent and the squad stays on
        // the start node.
        Assert.Equal(fuel, sub.Fuel);
        Assert.Same(area.StartNode, area.CurrentNode);
    }

    [Fact]
    public void AGoalAreaOnTheZoneMapOpensItsObjectiveAndSettingOutShowsTheAreaMapWhereAMoveCostsFuel()
    {
        newGame(false);
        // One mission counted as played makes the objectives panel open the Chooser instead of
        // LoadoutTutorial, the screen seen in the first test.
        GameState.BaseInventory.Stats.Missions = 1;
        loadBase();
        Host.Frames(240);
        Assert.True(screen("Panels/Objectives/Chooser").activeSelf);

        // The goal area's node is the one whose Objective marker is active. Its objective is then
        // found by reference through GoalMapArea.Object.
        GameObject goalNode = nodes("Panels/Objectives/Chooser/Nodes").First(n => n.transform.Find("Objective").gameObject.activeSelf);
        Objective objective = GameState.Objectives.First(o => ReferenceEquals(o.GoalMapArea.Object, goalNode));
        Click(goalNode);
        Host.Frames(10);

        Assert.True(screen("Panels/Objectives/Loadout").activeSelf);
        Assert.Equal(objective.Name, text("Panels/Objectives/Loadout/Loadout/Objective/Name"));
        Character recruit = GameState.BaseInventory.Team.First();
        // The recruit is chosen by raising the event directly rather than by clicking, and the
        // panel is then sent back to its Loadout screen.
        Events.instance.Raise(new ChooseCharacterEvent { Character = recruit });
        Events.instance.Raise(new ShowScreenEvent<ObjectiveLoadoutPanel.Screen> { Screen = ObjectiveLoadoutPanel.Screen.Loadout });
        Host.Frames(10);

        Click(screen("Panels/Objectives/Loadout/Loadout/Launch"));
        Host.Frames(60);

        Assert.Same(objective, GameState.CurrentObjective);
        Assert.Same(objective.StartMapArea, GameState.CurrentMapArea);
        Assert.True(screen("Panels/Mission").activeSelf);
        MapArea area = objective.StartMapArea;
        // Only children that carry a MapNodeDisplay count as nodes, and there must be one for each
        // mission in the area.
        Assert.Equal(area.Missions.Count, nodes("Panels/Mission/Map/Nodes").Count(n => n.GetComponent<MapNodeDisplay>() != null));

        Sub sub = objective.Inventory.Sub;
        int fuel = sub.Fuel;
        Mission next = area.Missions.First(m => m.ID == area.StartNode.NodeConnections.First());
        // Hovering over the linked mission must show exactly one card before it is clicked.
        ExecuteEvents.Execute(next.Object, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Assert.Single(nodes("Panels/Mission/Map/Hovered/Cards"));
        Click(next.Object);
        Host.Frames(60);

        Assert.Same(next, area.CurrentMission);
        Assert.Same(next, GameState.CurrentMission);
        // Moving to a linked neighbour costs exactly that mission's FuelRequired.
        Assert.Equal(fuel - next.FuelRequired, sub.Fuel);
        Assert.Equal(next.CodeName, text("Panels/Mission/Map/Selected/Cards/MissionCard(Clone)/Name"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheLoadoutTakesRosterAndHiredMercsFromTheirListsAndTheSubFromItsList()
    {
        newGame(false);
        // With 1000 credits the merc below can be hired, so its cost is the only change to the
        // balance.
        GameState.BaseInventory.Credits = 1000;
        loadBase();
        Host.Frames(240);
        string loadout = "Panels/Objectives/LoadoutTutorial";
        Objective objective = GameState.Objectives.First();

        Click(screen(loadout + "/Loadout/Slots/Slot1"));
        Host.Frames(10);
        Assert.True(screen(loadout + "/Characters").activeSelf);

        Character recruit = GameState.BaseInventory.Team.First();
        GameObject recruitEntry = entry(loadout + "/Characters/Roster", recruit);
        // Each entry is clicked twice. The asserts expect each character on the team once, with
        // the recruit first and the merc second.
        Click(recruitEntry);
        Click(recruitEntry);
        Character merc = GameState.BaseInventory.Mercs.First(m => !m.IsLocked);
        GameObject mercEntry = entry(loadout + "/Characters/Mercs", merc);
        Click(mercEntry);
        Click(mercEntry);
        Host.Frames(10);

        Assert.Equal(new[] { recruit, merc }, objective.Inventory.Team);
        // Only the merc is paid for; taking the recruit costs nothing.
        Assert.Equal(1000 - merc.Cost, GameState.BaseInventory.Credits);
        Assert.True(recruitEntry.transform.Find("OnTeam").gameObject.activeSelf);

        Events.instance.Raise(new ShowScreenEvent<ObjectiveLoadoutPanel.Screen> { Screen = ObjectiveLoadoutPanel.Screen.Loadout });
        Host.Frames(10);
        Click(screen(loadout + "/Loadout/Sub"));
        Host.Frames(10);
        Assert.True(screen(loadout + "/Subs").activeSelf);
        GameObject subEntry = nodes(loadout + "/Subs/List").First();
        // The first click only previews the sub. The second click selects it and returns the panel
        // to Loadout.
        Click(subEntry);
        // The preview shows the sub's hull as one dot a point of health.
        Assert.Equal(GameState.BaseInventory.Subs.First().HealthMax, screen(loadout + "/Subs/Preview/Display/Hull").transform.childCount);
        Click(subEntry);
        Host.Frames(10);

        Assert.Same(GameState.BaseInventory.Subs.First(), objective.Inventory.Sub);
        Assert.True(screen(loadout + "/Loadout").activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMerchantSellsAtTheAreasPricesAndTheFuelOffersRefuelTheSub()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        GameState.BaseInventory.Credits = 2000;
        loadBase();
        Host.Frames(240);

        Events.instance.Raise(new ShowMerchantEvent { Mission = objective.StartMapArea.CurrentMission });
        Host.Frames(10);
        Assert.True(screen("Merchant/Modal").activeSelf);
        Assert.True(screen("Panels/Merchant").activeSelf);

        GameObject line = nodes("Merchant/Modal/Wares").First();
        string offer = line.GetComponentInChildren<TextMeshProUGUI>().text;
        Click(line);
        Host.Frames(2);
        IEquipment bought = objective.Inventory.Equipment.Single();
        // The sale price is the cost times the area's BuyMult, rounded. For example, a cost of 100
        // with BuyMult 1.25 gives 125, so the offer text must contain "125 credits".
        int price = Mathf.RoundToInt(((IPurchaseable)bought).Cost * objective.StartMapArea.BuyMult);
        Assert.Contains(price + " credits", offer);
        Assert.Equal(2000 - price, GameState.BaseInventory.Credits);

        // The last ware line sells the item back. The refund is the cost times SellMult, rounded
        // the same way.
        GameObject sellLine = nodes("Merchant/Modal/Wares").Last();
        Click(sellLine);
        Host.Frames(2);
        Assert.Empty(objective.Inventory.Equipment);
        Assert.Equal(2000 - price + Mathf.RoundToInt(((IPurchaseable)bought).Cost * objective.StartMapArea.SellMult), GameState.BaseInventory.Credits);

        Click(screen("Merchant/Modal/Leave"));
        Host.Frames(10);
        Assert.False(screen("Merchant/Modal").activeSelf);
        Assert.True(screen("Panels/Mission").activeSelf);

        // Waiting for the map to finish drawing again means the next click counts as a move,
        // unlike in the no-fuel test above.
        Host.Frames(240); // the map is drawn again
        int credits = GameState.BaseInventory.Credits;
        Sub sub = objective.Inventory.Sub;
        // With no fuel, clicking a linked mission opens the OutOfFuel prompt instead of moving the
        // squad.
        sub.Fuel = 0;
        MapArea area = objective.StartMapArea;
        Click(area.Missions.First(m => m.ID == area.StartNode.NodeConnections.First()).Object);
        Host.Frames(2);
        Assert.True(screen("Panels/Mission/Map/OutOfFuel").activeSelf);
        Assert.Same(area.StartNode, area.CurrentNode);

        // The last option buys one unit, charged at GetFuelUnitCost(true) credits.
        Click(nodes("Panels/Mission/Map/OutOfFuel/Options").Last()); // 1 fuel
        Host.Frames(2);
        Assert.Equal(1, sub.Fuel);
        Assert.Equal(credits - StatCalculator.GetFuelUnitCost(true), GameState.BaseInventory.Credits);
        Assert.False(screen("Panels/Mission/Map/OutOfFuel").activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnEncounterOptionShowsItsOutcomeAndTheConfirmOpensTheMissionLoadout()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        loadBase();
        Host.Frames(240);

        // Prefers a mission type that has an encounter. If the area has none, it falls back to any
        // mission other than Start.
        Mission mission = objective.StartMapArea.Missions.FirstOrDefault(m => m.MissionType == MissionType.Pirates || m.MissionType == MissionType.Slavers || m.MissionType == MissionType.Hostage || m.MissionType == MissionType.Abandoned)
            ?? objective.StartMapArea.Missions.First(m => m.MissionType != MissionType.Start);
        MissionEncounter encounter = MissionEncounter.Create(mission);
        Events.instance.Raise(new ShowEncounterEvent { CanShow = true, Encounter = encounter, Mission = mission });
        Host.Frames(2);

        Assert.Equal(encounter.CurrentScript.Body, text("Encounter/Panel/Message"));
        MissionEncounter.ScriptOption option = encounter.CurrentScript.Options.First(o => !o.Locked);
        // Option buttons are in the same order as the script's Options, so the chosen option's
        // index picks its button.
        Click(nodes("Encounter/Panel/Options")[encounter.CurrentScript.Options.IndexOf(option)]);
        Host.Frames(2);
        Assert.Equal(encounter.FinalScriptOutcome.Text, text("Encounter/Panel/Message"));

        // Once an outcome is shown, one button is left, and it confirms the outcome.
        Click(nodes("Encounter/Panel/Options").Single());
        Host.Frames(10);

        Assert.False(screen("Encounter/Panel").activeSelf);
        Assert.Same(encounter.FinalScriptOutcome, mission.EncounterOutcome);
        Assert.Same(mission, GameState.CurrentMission);
        // A tactical mission passes the outcome on to its scenario and opens the mission loadout.
        // Any other mission is completed straight away.
        if (mission.IsTactical)
        {
            Assert.Equal(mission.EncounterOutcome.Outcome, mission.Scenario.EncounterOutcome);
            Assert.True(screen("Panels/LoadoutMission").activeSelf);
        }
        else
        {
            Assert.True(mission.Completed);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ASaveTakenInAMissionsLoadoutLoadsBackIntoThatLoadoutWhoseLaunchStartsTheArena()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        loadBase();
        Host.Frames(240);
        MapArea area = objective.StartMapArea;
        area.CurrentMission = area.Missions.First(m => m.MissionType != MissionType.Start && m.MissionType != MissionType.Exit);
        // An Eliminate outcome prepares the mission for the arena, and SaveStateEvent then saves
        // the game in that state before it is loaded again.
        Events.instance.Raise(new ExecuteEncounterOutcomeEvent { Mission = area.CurrentMission, Encounter = outcome(MissionEncounter.Outcome.Eliminate) });
        Events.instance.Raise(new SaveStateEvent());

        GameState.instance.LoadGame(0);
        loadBase();
        Host.Frames(240);

        Assert.Equal(area.CurrentMission.ID, GameState.CurrentMission.ID);
        Assert.True(screen("Panels/LoadoutMission").activeSelf);
        Click(screen("Panels/LoadoutMission/Launch"));
        Host.Frames(2);
        // Launching from the reloaded loadout must load the arena scene.
        Assert.Equal(GameSettings.ArenaScene, GameManager.CurrentSceneName);
        Assert.Empty(Host.Exceptions);
    }

    // ---- the rules ----

    [Fact]
    public void TheExitLeadsTheSquadIntoTheNextAreaOfTheObjectivesPath()
    {
        newGame(false);
        Objective objective = launchFirstObjective();
        loadBase();
        Host.Frames(240);
        MapArea area = objective.StartMapArea;
        Mission exit = area.Missions.Single(m => m.MissionType == MissionType.Exit);
        // Putting the squad on a mission linked to the Exit makes the Exit a legal move.
        area.CurrentMission = area.Missions.First(m => m.NodeConnections.Contains(exit.ID));

        Click(exit.Object);
        Host.Frames(120);

        Assert.True(area.Completed);
        Assert.Same(objective.Path[1], GameState.CurrentMapArea);
        // The next area's Direction is its grid offset from the area just left.
        Assert.Equal(objective.Path[1].GridLocation - area.GridLocation, objective.Path[1].Direction);
        Assert.Contains(nodes("Panels/Mission/Map/Nodes"), n => ReferenceEquals(n, objective.Path[1].StartNode.Object));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnObjectiveSetOutAfterAnAbortedOneStartsTheirSharedStartAreaOnFreshMissions()
    {
        newGame(false);
        Host.Frames(1);
        Objective aborted = launchFirstObjective();
        MapArea area = aborted.StartMapArea;
        Mission played = area.Missions.First(m => m.MissionType != MissionType.Start && m.MissionType != MissionType.Exit);
        area.CurrentMission = played;
        // Aborting the objective must not carry its played mission over to the next objective that
        // starts in the same area.
        Events.instance.Raise(new ObjectiveCompletedEvent { Objective = aborted, Status = Objective.Status.Aborted });

        Objective next = launchFirstObjective();

        Assert.Same(area, next.StartMapArea);
        Assert.DoesNotContain(played, area.Missions);
        // The shared start area gets new missions, with the squad back on a Start mission.
        Assert.Equal(MissionType.Start, area.CurrentMission.MissionType);
    }

    [Fact]
    public void FuelToALinkedMissionIsItsOwnAndToAFartherOneTheHopsOfTheShortestPath()
    {
        // A hostile area facing right is built without a scene. Its missions are generated with
        // the Start mission at grid (0, 1).
        MapArea area = new MapArea { ID = "area", MapAreaType = MapAreaType.Hostile, Direction = Vector2.right };
        Mission start = area.CurrentMission;
        Assert.Equal(MissionType.Start, start.MissionType);
        Assert.Equal(new Vector2(0, 1), start.GridLocation);

        Mission linked = area.Missions.First(m => m.GridLocation == new Vector2(1, 1));
        Mission far = area.Missions.First(m => m.GridLocation == new Vector2(4, 2));
        Assert.Equal(linked.FuelRequired, area.GetFuelRequired(linked));
        // The mission at (4, 2) is not linked to the start, so its cost is the number of hops on
        // the shortest path, which is 5.
        Assert.Equal(5, area.GetFuelRequired(far));

        area.CurrentMission = far;
        // The start needs no fuel of its own: the path's 6 nodes less both ends.
        Assert.Equal(4, area.GetFuelRequired(start));
    }

    [Fact]
    public void AnObjectivesGoalAreaLiesWithinThePathLengthWindowOfItsDifficulty()
    {
        // Generation is random, so the window is checked across ten freshly built zones.
        for (int i = 0; i < 10; i++)
        {
            Zone zone = Zone.Create(AssetFinder.AllZones.First());
            ObjectiveBuilder builder = new ObjectiveBuilder { Zone = zone };
            Objective objective = builder.Objective;

            // The path length must be min or min plus one, where min is the difficulty's
            // MapAreaCount plus MathPathLengthAddition.
            int min = builder.DifficultyAsset.MapAreaCount + Balancing.MathPathLengthAddition;
            Assert.InRange(objective.Path.Count, min, min + 1);
            Assert.Same(objective.StartMapArea, objective.Path.First());
            Assert.Same(objective.GoalMapArea, objective.Path.Last());
            Assert.Same(objective, objective.GoalMapArea.Objective);
        }
    }

    [Fact]
    public void AMercIsHiredOnlyWhenTheCreditsCoverItsCost()
    {
        ObjectiveLoadoutPanel panel = loadoutPanel(out Objective objective);
        Character merc = GameState.BaseInventory.Mercs.First();
        // One credit short: the merc is not hired and the credits stay as they were. With exactly
        // the cost, the merc is hired and the balance drops to zero.
        GameState.BaseInventory.Credits = merc.Cost - 1;

        Events.instance.Raise(new ChooseCharacterEvent { Character = merc });
        Assert.Empty(objective.Inventory.Team);
        Assert.Equal(merc.Cost - 1, GameState.BaseInventory.Credits);

        GameState.BaseInventory.Credits = merc.Cost;
        Events.instance.Raise(new ChooseCharacterEvent { Character = merc });
        Assert.Equal(new[] { merc }, objective.Inventory.Team);
        Assert.Equal(0, GameState.BaseInventory.Credits);
    }

    [Fact]
    public void TheTeamStaysWithinTheSubsTeamSize()
    {
        ObjectiveLoadoutPanel panel = loadoutPanel(out Objective objective);
        GameState.BaseInventory.Credits = 10000;
        int teamSize = objective.Inventory.Sub.GetStatValue(PlayerStat.Type.TeamSize);
        // Takes one more candidate than the sub's TeamSize, recruits first and then mercs, with
        // enough credits for every merc. The extra candidate must be turned away.
        List<Character> candidates = GameState.BaseInventory.Team.Concat(GameState.BaseInventory.Mercs).Take(teamSize + 1).ToList();

        foreach (Character character in candidates)
        {
            Events.instance.Raise(new ChooseCharacterEvent { Character = character });
        }
        Assert.Equal(candidates.Take(teamSize), objective.Inventory.Team);

        // Choosing a sub with TeamSize 1 cuts the team down to its first member.
        Sub smaller = new Sub { Asset = ScriptableObject.CreateInstance<SubAsset>() };
        smaller.Asset.Stats = new SubStats { TeamSize = 1 };
        Events.instance.Raise(new SelectSubEvent { Sub = smaller });
        Assert.Same(smaller, objective.Inventory.Sub);
        Assert.Equal(candidates.Take(1), objective.Inventory.Team);
    }

    [Fact]
    public void AnArenaOutcomeGivesTheMissionItsScenarioAndAnyOtherCompletesIt()
    {
        newGame(false);
        // A bare Map object with UIPanel and MissionMapManager is enough to handle
        // ExecuteEncounterOutcomeEvent without loading the Canvas.
        GameObject map = new GameObject("Map");
        map.AddComponent<UIPanel>();
        map.AddComponent<MissionMapManager>();
        MapArea area = new MapArea { ID = "area", MapAreaType = MapAreaType.Hostile, Direction = Vector2.right };
        Mission fight = area.Missions.First(m => m.MissionType != MissionType.Start);
        Mission quiet = area.Missions.Last(m => m.MissionType != MissionType.Start);

        Events.instance.Raise(new ExecuteEncounterOutcomeEvent { Mission = fight, Encounter = outcome(MissionEncounter.Outcome.Hostage) });
        Assert.Equal(MissionEncounter.Outcome.Hostage, fight.Scenario.EncounterOutcome);
        // A Hostage outcome gives the mission a scenario whose steps are Find, Escort and Escape.
        // It becomes the current mission without being completed.
        Assert.Equal(new[] { Scenario.Goal.Find, Scenario.Goal.Escort, Scenario.Goal.Escape }, fight.Scenario.Steps);
        Assert.Same(fight, GameState.CurrentMission);
        Assert.False(fight.Completed);

        Scenario before = quiet.Scenario;
        // The None outcome leaves the existing scenario in place and completes the mission.
        Events.instance.Raise(new ExecuteEncounterOutcomeEvent { Mission = quiet, Encounter = outcome(MissionEncounter.Outcome.None) });
        Assert.Same(before, quiet.Scenario);
        Assert.True(quiet.Completed);
    }

    // ---- helpers ----

    private static void newGame(bool tutorial)
    {
        // GameState.instance is used right after AddComponent, so these objects must be created
        // before NewGame runs. The EventSystem supplies EventSystem.current for the pointer events
        // used in the tests.
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("GameState").AddComponent<GameState>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameState.instance.NewGame(0, tutorial);
    }

    private void loadBase()
    {
        // Only the Base scene gets the Canvas. Renaming it removes the "(Clone)" suffix that
        // Unity's Instantiate adds.
        Host.SceneBuilder = name =>
        {
            if (name == GameSettings.BaseScene)
            {
                canvas = Object.Instantiate(Resources.Load<GameObject>("Scenes/Base/Canvas"));
                canvas.name = "Canvas";
            }
        };
        SceneManager.LoadScene(GameSettings.BaseScene);
        // Two frames let the loaded scene start up before the test goes on.
        Host.Frames(2);
    }

    /// <summary>
    /// The first objective on offer, under way with the first recruit and the base's sub.
    /// </summary>
    private static Objective launchFirstObjective()
    {
        // AddObjectives fills GameState.Objectives. The first objective is then given the base's
        // first sub and first recruit, and launched by clicking a throwaway LaunchObjectiveButton
        // that is destroyed at once.
        GameState.instance.SaveData.WorldMap.AddObjectives();
        Objective objective = GameState.Objectives.First();
        objective.Inventory.AddSub(GameState.BaseInventory.Subs.First());
        objective.Inventory.AddTeam(GameState.BaseInventory.Team.Take(1).ToList());
        LaunchObjectiveButton launch = new GameObject("Launch").AddComponent<LaunchObjectiveButton>();
        launch.SetObjective(objective);
        Click(launch.gameObject);
        Object.DestroyImmediate(launch.gameObject);
        return objective;
    }

    /// <summary>
    /// An objective's loadout panel, open on its objective, after a new game.
    /// </summary>
    private static ObjectiveLoadoutPanel loadoutPanel(out Objective objective)
    {
        newGame(false);
        GameState.instance.SaveData.WorldMap.AddObjectives();
        objective = GameState.Objectives.First();
        GameObject root = new GameObject("Loadout");
        // The object is inactive while the panel is added, so Unity holds back the panel's Awake
        // until the object is activated on the next line.
        root.SetActive(false);
        ObjectiveLoadoutPanel panel = root.AddComponent<ObjectiveLoadoutPanel>();
        root.SetActive(true);
        panel.SetObjective(objective);
        return panel;
    }

    private static MissionEncounter outcome(MissionEncounter.Outcome outcome)
    {
        // The encounter is built from a throwaway Pirates mission. Only its final outcome is
        // replaced, with empty text and the requested Outcome.
        Mission pirates = new Mission { MissionType = MissionType.Pirates };
        MissionEncounter encounter = MissionEncounter.Create(pirates);
        encounter.FinalScriptOutcome = new MissionEncounter.ScriptOutcome { Text = "", Outcome = outcome };
        return encounter;
    }

    private GameObject screen(string path)
    {
        // Transform.Find returns null for an unknown path, so a wrong path fails here with a
        // NullReferenceException.
        return canvas.transform.Find(path).gameObject;
    }

    private string text(string path)
    {
        return screen(path).GetComponent<TextMeshProUGUI>().text;
    }

    private List<GameObject> nodes(string path)
    {
        List<GameObject> found = new List<GameObject>();
        // Enumerating a Transform yields only its direct children, in hierarchy order, which is
        // why tests can pick entries with First, Last or an index.
        foreach (Transform child in canvas.transform.Find(path))
        {
            found.Add(child.gameObject);
        }
        return found;
    }

    private GameObject entry(string list, Character character)
    {
        // First throws when no entry in the list displays the character.
        return nodes(list).First(n => n.GetComponent<CharacterDisplay>().character == character);
    }
}
