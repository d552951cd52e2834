/*
 * Plays dialog, cutscenes, the tutorial, follow mode, minimap and camera, achievements, links and
 * the turret demo through the test host, then checks the smaller rules under them. The constructor
 * resets the world and static state and installs Host.SceneBuilder. That builder fills a scene
 * loaded by name with the prefabs listed in scenes, so boot and LoadSceneEvent give real scenes.
 * Tests that listen to events register an undo in cleanup through Record, and Dispose runs those
 * undos before Host.Reset. arenaSquad and loadArena are the two shared setups: a scanned grid with
 * three placed squad members, or a full arena scene for a staged mission.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dialog;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Dialog and cutscenes, the tutorial, follow mode, minimap and camera, achievements, debug and
/// links: each played from the scene or the event that starts it, then
/// the rules they rest on. Scenes are built from the shipped prefabs as the example host builds them.
/// </summary>
public class DialogMiscTests : IDisposable
{
    /// <summary>
    /// Scene name to the Resources prefabs instantiated when that scene loads; a name not listed
    /// loads with nothing in it.
    /// </summary>
    private static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]>
    {
        { GameSettings.StartScene, new[] { "Scenes/Start/GameManager", "Scenes/Start/AchievementsManager", "Scenes/Start/Overlay" } },
        { GameSettings.PrologScene, new[] { "Scenes/Prolog/Prolog" } },
        { GameSettings.TutorialScene, new[] { "Scenes/Arena_Tutorial/Arena", "Scenes/Arena_Tutorial/Main Camera", "Scenes/Arena_Tutorial/Canvas", "Scenes/Arena/Menu", "Prefabs/Arena/MissionEnd" } },
        { GameSettings.ArenaScene, new[] { "Prefabs/Arena/Arena", "Scenes/Arena/Main Camera", "Scenes/Arena/Minimap" } },
        { GameSettings.ConventionScene, new[] { "Scenes/Convention/Demo", "Scenes/Arena/Main Camera", "Prefabs/Battle/HUD" } },
    };

    /// <summary>
    /// Undo actions added while a test runs, by Record or directly; Dispose runs them in the order
    /// they were added.
    /// </summary>
    private readonly List<Action> cleanup = new List<Action>();

    public DialogMiscTests()
    {
        TestEnvironment.ResetWorld();
        // Static state that would otherwise carry over between tests; the fixed seed of 5 makes
        // random choices repeat from run to run.
        GameState.FollowLeader = null;
        GameState.FollowTrailer = null;
        GameState.FollowModeEnabled = false;
        AlertLevelManager.currentLevel = AlertLevel.None;
        UnityEngine.Random.InitState(5);
        Host.SceneBuilder = name =>
        {
            string[] paths;
            if (scenes.TryGetValue(name, out paths))
            {
                foreach (string path in paths)
                {
                    GameObject prefab = Resources.Load<GameObject>(path);
                    // Each instance takes its prefab's name, dropping Unity's "(Clone)" suffix,
                    // because find and text look objects up by exact name.
                    UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                }
            }
        };
    }

    public void Dispose()
    {
        // Cleanup actions run first, then the host is reset for the next test.
        foreach (Action action in cleanup)
        {
            action();
        }
        Host.Reset();
    }

    // ---- played from the start ----

    [Fact]
    public void ANewGameWithThePrologPlaysTheIntroCutsceneAndGoesOnToTheTutorial()
    {
        boot();
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.New, Tutorial = true, SaveSlot = 0 });
        Host.Frames(5);

        Assert.Equal(GameSettings.PrologScene, GameManager.CurrentSceneName);
        // The intro cutscene is loaded separately here only to read its lines and delays for
        // checking and timing.
        Cutscene intro = Cutscene.New(GameSettings.IntroAssetName);
        Assert.Equal(intro.Lines[0].Dialog, text("Line"));
        // Delays are in seconds and the host is treated as running 60 frames a second, so
        // ceil(delay*60)+5 frames passes the first line: a 2.5 s delay waits 155 frames.
        Host.Frames(Mathf.CeilToInt(intro.Lines[0].Delay * 60) + 5);
        Assert.Equal(intro.Lines[1].Dialog, text("Line"));
        Assert.Equal(GameState.Team.First().Name, text("Speaker"));

        // Waiting the sum of all delays from here covers the remaining lines, since the first
        // delay has already passed, and the tutorial scene is then loaded.
        Host.Frames(Mathf.CeilToInt(intro.Lines.Sum(l => l.Delay) * 60));
        Assert.Equal(GameSettings.TutorialScene, GameManager.CurrentSceneName);
        Assert.True(GameState.CurrentMission.IsTutorial);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheTutorialSetsUpShowsTheSpeakersDialogAndEndingItStartsTheMissionStep()
    {
        // Recorded before boot so steps raised while loading are counted too.
        List<MissionStepStartEvent> steps = Record<MissionStepStartEvent>(cleanup);
        boot();
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.New, Tutorial = true, SaveSlot = 0 });
        // 600 frames, ten seconds at 60 a second, lets the tutorial load and its battle and
        // opening dialog start.
        Host.Frames(600);

        Assert.Equal(GameSettings.TutorialScene, GameManager.CurrentSceneName);
        Assert.True(BattleManager.InBattle);
        Assert.All(GameState.Team, c => Assert.NotNull(c.Object));
        Assert.True(DialogDisplayUI.Open);
        Assert.Equal("Commander Reyes", text("Speaker"));
        Assert.StartsWith("Welcome aboard", text("Line"));

        // Counting from here isolates the one step that ending the tutorial must start.
        int stepsBefore = steps.Count;
        Click(find("ExitTutorial"));
        Assert.Equal("Are you sure you want to end the tutorial?", text("Message"));
        Click(find("ConfirmModal").transform.Find("Modal/OK").gameObject);
        Host.Frames(2);

        Assert.False(DialogDisplayUI.Open);
        Assert.False(find("Dialog").transform.Find("Window").gameObject.activeSelf);
        Assert.Equal(stepsBefore + 1, steps.Count);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OnceTheTutorialsEnemiesAreDownItsEvacShowsTheSummaryWhoseContinueLeadsToTheBase()
    {
        boot();
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.New, Tutorial = true, SaveSlot = 0 });
        Host.Frames(600);
        Click(find("ExitTutorial"));
        Click(find("ConfirmModal").transform.Find("Modal/OK").gameObject);

        // WinBattle(null) ends the battle as won, after which the evac button must be showing.
        WinBattle(null);
        Assert.True(find("Evac").activeSelf);
        Click(find("Evac"));
        Host.Frames(5);
        Assert.Equal("Mission Complete", find("Summary").transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
        // The tutorial's mission has no code name: the subtitle is its scenario alone.
        Assert.Equal(GameState.CurrentMission.ScenarioName, find("Summary").transform.Find("Subtitle").GetComponent<TextMeshProUGUI>().text);
        Click(find("Continue"));
        Host.Frames(5);

        Assert.Equal(GameSettings.BaseScene, GameManager.CurrentSceneName);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FollowModeTogglesSetTheLeaderAndTheSquadFollowsItOutsideBattle()
    {
        List<Character> squad = arenaSquad();
        FollowModeUI form = new GameObject("Team").AddComponent<FollowModeUI>();
        // SendMessage calls SetCharacter on the form's components by name, choosing the member the
        // toggles act on.
        form.SendMessage("SetCharacter", squad[0]);

        // Toggling follow leader for squad[0] both makes it the leader and turns follow mode on.
        Click(toggle(form, "followLeaderToggle").gameObject);
        Assert.Same(squad[0], GameState.FollowLeader);
        Assert.True(GameState.FollowModeEnabled);
        Assert.Equal(FollowManager.State.On, FollowManager.CurrentState);
        form.SendMessage("SetCharacter", squad[2]);
        Click(toggle(form, "followTrailerToggle").gameObject);
        Assert.Same(squad[2], GameState.FollowTrailer);

        List<MoveToLocationEvent> moves = Record<MoveToLocationEvent>(cleanup);
        // Only the leader is sent; the followers' moves are recorded as further
        // MoveToLocationEvents.
        Events.instance.Raise(new MoveToLocationEvent { Character = squad[0], Location = new Vector3(4.5f, 2.5f, 0f), Speed = Settings.MovementSpeed });
        Host.Frames(120);

        // Followers' moves come in squad order with the trailer last; after 120 frames the leader
        // stands on its target and the next member is within 1.5 units of it.
        Assert.Equal(new[] { squad[1], squad[2] }, moves.Select(m => m.Character).Where(c => c != squad[0]));
        Assert.Contains(squad[0], moves.Select(m => m.Character));
        Assert.Equal(new Vector3(4.5f, 2.5f, 0f), squad[0].Position);
        Assert.True(Vector3.Distance(squad[1].Position, squad[0].Position) <= 1.5f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachFollowerIsSentToItsOwnFreeCellInAFileBehindADiagonalMove()
    {
        List<Character> squad = arenaSquad();
        GameState.FollowLeader = squad[0];
        GameState.FollowModeEnabled = true;
        List<MoveToLocationEvent> moves = Record<MoveToLocationEvent>(cleanup);

        // The squad stands at (1.5,1.5), (1.5,2.5) and (1.5,3.5), and the leader goes diagonally
        // to (5.5,5.5); each follower is sent one more cell back along that diagonal, to (4.5,4.5)
        // and then (3.5,3.5).
        Events.instance.Raise(new MoveToLocationEvent { Character = squad[0], Location = new Vector3(5.5f, 5.5f, 0f), Speed = Settings.MovementSpeed });
        Host.Frames(120);

        Assert.Equal(new[] { new Vector3(4.5f, 4.5f, 0f), new Vector3(3.5f, 3.5f, 0f) }, moves.Where(m => m.Character != squad[0]).Select(m => m.Location));
        // Three distinct end positions show that no two members share a cell.
        Assert.Equal(3, squad.Select(c => c.Position).Distinct().Count());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBadgeWithNoLeaderOpensTheTeamScreenWhoseFollowRowsPickTheLeader()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        List<Character> squad = arenaSquad();
        GameObject menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Arena/Menu"));
        Host.Frames(2);

        // With no leader set, the Follow badge opens the team screen.
        Click(menu.transform.Find("Follow").gameObject);
        Host.Frames(5);
        Transform team = menu.transform.Find("MainMenu/Team");
        FollowSelectCharacterButton[] rows = team.Find("Characters").GetComponentsInChildren<FollowSelectCharacterButton>();
        // The team screen has one follow row per team member.
        Assert.Equal(GameState.Team.Count, rows.Length);
        // Clicking the second row selects that member, and the health text shows that member's
        // health.
        Click(rows[1].gameObject);
        Host.Frames(2);
        Assert.Equal(GameState.Team[1].Health.ToString(), team.Find("Health").GetComponent<TextMeshProUGUI>().text);
        // Leader makes the selected member the leader and turns follow on, so the badge's state
        // reads ON.
        Click(team.Find("Leader").gameObject);
        Host.Frames(2);

        Assert.Same(GameState.Team[1], GameState.FollowLeader);
        Assert.True(GameState.FollowModeEnabled);
        Assert.Equal("ON", menu.transform.Find("Follow/State").GetComponent<TextMeshProUGUI>().text);
        // Closes the menu before the exception check.
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMenusEnemiesScreenShowsTheEnemysPortraitHealthStatsEffectsAndFaction()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameState.instance.NewGame(0, false);
        // The first grouping with a non-empty pod supplies the enemy from its first asset.
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Pod.Length > 0);
        Character enemy = new CharacterAssembly { Asset = grouping.Pod[0] }.GetEnemyCharacter();
        GameObject menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Arena/Menu"));
        Host.Frames(2);

        // Opens the enemies screen directly on this enemy.
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Enemies, Character = enemy });
        Host.Frames(5);

        Transform tab = menu.transform.Find("MainMenu/Enemies");
        Assert.NotEmpty(tab.Find("Portrait").GetComponentsInChildren<PortraitPart>());
        Assert.Equal(enemy.Health.ToString(), tab.Find("Health").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(enemy.HealthMax.ToString(), tab.Find("HealthMax").GetComponent<TextMeshProUGUI>().text);
        StatDisplay[] stats = tab.Find("Stats").GetComponentsInChildren<StatDisplay>();
        Assert.Contains(stats, r => r.Stat == PlayerStat.Type.Health);
        // Every stat row must show the enemy's display value for its own stat.
        Assert.All(stats, r => Assert.Equal(enemy.GetTotalStatDisplayValue(r.Stat), r.CurrentValue));
        // The Stats section lists effects and specials together, while the Effects section lists
        // specials only.
        Assert.Equal(enemy.GetAllEffects().Length + enemy.GetAllSpecials().Length, tab.Find("Stats").GetComponentsInChildren<EffectDisplay>().Length);
        Assert.Equal(enemy.GetAllSpecials().Length, tab.Find("Effects").GetComponentsInChildren<EffectDisplay>().Length);
        // The faction text is the name of the faction asset that matches the grouping's faction.
        Assert.Equal(AssetFinder.AllFactions.First(f => f.Faction == grouping.Faction).Name, tab.Find("Faction").GetComponent<TextMeshProUGUI>().text);
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMinimapOpensItsMapAndAClickOnItMovesTheCamera()
    {
        // Recorded before the arena loads so both ready events are caught, one of them zoomed.
        List<MinimapReadyEvent> ready = Record<MinimapReadyEvent>(cleanup);
        loadArena();

        // Exceptions are turned into strings so a failing assert lists them as text.
        Assert.Empty(Host.Exceptions.Select(e => e.ToString()));
        Assert.Equal(2, ready.Count);
        Click(find("Minimaps").transform.Find("Map UI/Minimap").gameObject);
        GameObject modal = find("Minimaps").transform.Find("Map UI/Map Modal/Modal").gameObject;
        Assert.True(modal.activeSelf);
        // The zoomed minimap's texture is the one shown in the Inline image.
        Assert.Same(ready.Single(r => r.IsZoomed).Minimap, find("Inline").GetComponent<RawImage>().texture);

        Camera map = find("Minimap Camera").GetComponent<Camera>();
        // The world point at the centre of the map camera's view; the next assert requires the
        // main camera to be away from it before the click.
        Vector3 expected = map.ViewportToWorldPoint(new Vector2(0.5f, 0.5f));
        Assert.True(Vector2.Distance(expected, Camera.main.transform.position) > 0.1f);
        Click(modal.transform.Find("Expanded Map").gameObject);
        // 60 frames for the camera to travel to the clicked point.
        Host.Frames(60);

        Transform cam = Camera.main.transform;
        Assert.Equal(expected.x, cam.position.x, 3);
        Assert.Equal(expected.y, cam.position.y, 3);
        // The minimap's view box rides on the camera and covers what it sees.
        Transform box = UnityEngine.Object.FindObjectOfType<MinimapCamBox>().transform;
        Assert.Equal((Vector2)cam.position, (Vector2)box.position);
        Assert.Equal(Camera.main.orthographicSize * 2, box.localScale.y, 3);

        Camera main = Camera.main;
        float before = main.orthographicSize;
        // Direction -1 zooms one step in.
        Events.instance.Raise(new ChangeCameraZoomEvent { Direction = -1 });
        // The mouse's zoom table: multipliers 1-2 below 1080 lines, 2-3 at 1080, 3-5 above; one step in
        // from the default (the second) is the first.
        float first = Screen.height < 1080 ? 1f : Screen.height == 1080 ? 2f : 3f;
        // With 32 units per multiplier, the size is half of height over multiplier*32: at 1080
        // lines, multiplier 2 gives 1080/64*0.5 = 8.4375.
        Assert.Equal(Screen.height / (first * 32) * 0.5f, main.orthographicSize, 3);
        Assert.NotEqual(before, main.orthographicSize);
        // The view box's height tracks the new zoom as well.
        Assert.Equal(main.orthographicSize * 2, box.localScale.y, 3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMapModalStartsClosedAndItsCloseButtonClosesIt()
    {
        loadArena();
        GameObject modal = find("Minimaps").transform.Find("Map UI/Map Modal/Modal").gameObject;
        // The map modal must be closed until the minimap is clicked.
        Assert.False(modal.activeSelf);

        Click(find("Minimaps").transform.Find("Map UI/Minimap").gameObject);
        Assert.True(modal.activeSelf);
        Click(modal.transform.Find("Close").gameObject);
        Assert.False(modal.activeSelf);
    }

    [Fact]
    public void TheTutorialArenasMenuHasTheTutorialsTabsAndShowsItsMission()
    {
        boot();
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.New, Tutorial = true, SaveSlot = 0 });
        Host.Frames(600);

        // Opens the menu on its mission screen.
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Mission });
        Host.Frames(5);
        Transform menu = find("MainMenu").transform;
        // The tutorial arena's tabs, in this order, read from their labels.
        Assert.Equal(new[] { "Mission", "Help", "Settings", "Gameplay", "Saves", "Enemies" }, menu.Find("Tabs").Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Equal(GameState.CurrentMission.ScenarioName, menu.Find("Mission/Scenario").GetComponent<TextMeshProUGUI>().text);
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AchievementsAreSetAndStatsKeptFromTheGamesEvents()
    {
        boot();
        // A new game without the tutorial, so the achievement checks run outside it.
        Events.instance.Raise(new StartGameEvent { Type = GameManager.GameType.New, Tutorial = false, SaveSlot = 0 });
        Host.Frames(10);

        // One summary of 10 kills, a win and one survivor must give 10 enemy kills and 1 win, set
        // KILLS_10 and SOLO_COMMANDO, and leave KILLS_100 unset.
        Events.instance.Raise(new MissionSummaryEvent { Kills = 10, Damage = 40, Win = 1, PlayersSurvived = 1 });

        StatsAndAchievements platform = platformStats();
        Assert.Equal(10, platform.GetStatInt("enemy_kills"));
        Assert.Equal(1, platform.GetStatInt("mission_wins"));
        Assert.True(platform.GetAchievement("KILLS_10"));
        Assert.True(platform.GetAchievement("SOLO_COMMANDO"));
        Assert.False(platform.GetAchievement("KILLS_100"));

        // An objective on offer whose reward is the story earns the zone level's objective achievement once completed.
        Objective story = GameState.Objectives.Single(o => o.Reward == Objective.RewardType.Story);
        // The objective on offer whose reward is the story is reported completed.
        Events.instance.Raise(new ObjectiveCompletedEvent { Objective = story, Status = Objective.Status.Completed });
        Assert.True(platform.GetAchievement("OBJ_1"));

        // The repair pass brings the platform's casualties up to the save's.
        GameState.BaseInventory.RemoveTeamMember(GameState.BaseInventory.Team[0]);
        Events.instance.Raise(new RepairAchievementsEvent());
        // One removed team member must read as one casualty after the repair.
        Assert.Equal(1, platform.GetStatInt("casualties"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBugReportAndDiscordButtonsOpenTheLinksOfTheSettingsFile()
    {
        boot();
        GameObject links = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Title/Links"));
        // Console output is captured because each opened link appears there as an "OpenURL: "
        // line.
        StringWriter opened = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(opened);
        try
        {
            Click(links.transform.Find("BugReport").gameObject);
            Click(links.transform.Find("Discord").gameObject);
        }
        finally
        {
            // Restored in finally so a failing click does not leave the console captured for later
            // tests.
            Console.SetOut(console);
        }

        // Only the OpenURL lines are compared, trimmed of line endings, in the order the buttons
        // were clicked.
        Assert.Equal(new[] { "OpenURL: https://studio.example/bug-report?utm_source=game", "OpenURL: " + GameSettings.discord_url },
            opened.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
    }

    [Fact]
    public void TheTurretDemoStartsItsBattleAfterItsTrailerStep()
    {
        List<TrailerExecuteEvent> steps = Record<TrailerExecuteEvent>(cleanup);
        boot();
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ConventionScene });
        // After 70 frames the demo has raised exactly one trailer step, and its battle has not
        // started yet.
        Host.Frames(70);

        Assert.Single(steps);
        Assert.False(BattleManager.InBattle);
        // Five seconds at 60 frames a second, plus 5 frames of margin.
        Host.Frames(5 * 60 + 5);

        Assert.True(BattleManager.InBattle);
        Assert.Equal(3 + 2 + 1, BattleManager.Participants.Count);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InTheTurretDemoASquadMemberWalksWhereTheBoardIsClickedThenEndsItsTurn()
    {
        boot();
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ConventionScene });
        Host.Frames(70);
        // RunUntil must see a player character take the turn.
        Assert.True(RunUntil(() => BattleManager.CurrentAttacker != null && BattleManager.CurrentAttacker.IsPlayerCharacter));
        Character member = BattleManager.CurrentAttacker;
        // The offset keeps the target on a cell centre, two cells right of the member on the same
        // row.
        Vector3 to = member.Position + new Vector3(2.5f, 0.5f, 0f);
        // The pointer is put over the target's screen point, and a few frames pass before the
        // click is pressed.
        Host.MousePosition = Camera.main.WorldToScreenPoint(to);
        Host.Frames(3);
        Host.Press(GameActions.MouseLeftClick);
        // RunUntil must see the member stand exactly on the clicked cell.
        Assert.True(RunUntil(() => member.Position == to));

        // Ending the turn must hand it to someone else within 5 frames.
        Host.Press("End Turn");
        Host.Frames(5);
        Assert.NotSame(member, BattleManager.CurrentAttacker);
        Assert.Empty(Host.Exceptions);
    }

    // ---- the rules ----

    [Fact]
    public void ADialogBranchIsChosenByTheTagsOfTheGameState()
    {
        new GameObject("Game State").AddComponent<GameState>();
        // The first entry, briefed, needs the tag met; the second, first, needs nothing.
        TextAsset yaml = new TextAsset(
            "- id: briefed\n  required: met\n  dialog:\n    - line: \"Back again.\"\n" +
            "- id: first\n  dialog:\n    - line: \"Who are you?\"\n");

        Assert.Equal("Who are you?", new DialogTree { DialogAsset = yaml }.GetNextLine().Line);
        // Without met, briefed is passed over even when asked for by id, and first is used.
        Assert.Equal("Who are you?", new DialogTree { DialogAsset = yaml }.GetNextLine("briefed").Line);

        GameState.instance.AddTag("met");
        // With met added, the default pick becomes briefed.
        Assert.Equal("Back again.", new DialogTree { DialogAsset = yaml }.GetNextLine().Line);
    }

    [Fact]
    public void ATutorialHintIsShownOnceForItsKey()
    {
        GameObject overlay = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/Overlay"));
        GameObject hint = overlay.transform.Find("Hint").gameObject;

        Events.instance.Raise(new ShowTutorialBoxEvent { Key = "AreaMap" });
        Assert.True(hint.activeSelf);
        Assert.Equal(TutorialBox.Get("AreaMap").Text, hint.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
        // While the hint is up, the tutorial manager reports that it is loading.
        Assert.True(TutorialManager.IsTutorialLoading);
        Click(hint.transform.Find("OK").gameObject);
        Assert.False(hint.activeSelf);

        // The same key a second time keeps the hint hidden, while a new key shows it again.
        Events.instance.Raise(new ShowTutorialBoxEvent { Key = "AreaMap" });
        Assert.False(hint.activeSelf);
        Events.instance.Raise(new ShowTutorialBoxEvent { Key = "ReviveSub" });
        Assert.True(hint.activeSelf);
    }

    [Fact]
    public void AnAchievementIsSetByItsEventAndAnIdWithoutDataIsRefused()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/AchievementsManager"));

        // One id with achievement data and one without; only the first sets an achievement.
        Events.instance.Raise(new GameAchievementEvent { eventId = "last_one_standing" });
        Events.instance.Raise(new GameAchievementEvent { eventId = "no_such_achievement" });

        StatsAndAchievements platform = platformStats();
        Assert.True(platform.GetAchievement("LAST_ONE_STANDING"));
        Assert.False(platform.GetAchievement("NO_SUCH_ACHIEVEMENT"));
    }

    [Fact]
    public void FollowersGoInAFileBehindTheLeadersDestinationTheTrailerLastAndNotInBattle()
    {
        List<Character> squad = arenaSquad();
        GameState.FollowLeader = squad[0];
        GameState.FollowTrailer = squad[1];
        GameState.FollowModeEnabled = true;
        List<MoveToLocationEvent> moves = Record<MoveToLocationEvent>(cleanup);

        // The leader moves 4 units right from (1.5,1.5), so the followers line up on the same row
        // behind it.
        Vector3 to = squad[0].Position + new Vector3(4f, 0f, 0f);
        Events.instance.Raise(new MoveToLocationEvent { Character = squad[0], Location = to });
        List<MoveToLocationEvent> followers = moves.Where(m => m.Character != squad[0]).ToList();
        // No frames pass, so the followers' moves are raised at once, squad[2] first and the
        // trailer squad[1] last.
        Assert.Equal(new[] { squad[2], squad[1] }, followers.Select(m => m.Character));
        // The first follower goes 1 unit behind the target and the trailer 2 units behind.
        Assert.Equal(to - new Vector3(1f, 0f, 0f), followers[0].Location);
        Assert.Equal(to - new Vector3(2f, 0f, 0f), followers[1].Location);

        moves.Clear();
        Events.instance.Raise(new StartBattleEvent());
        // Once a battle has started, only the leader's own move is raised.
        Events.instance.Raise(new MoveToLocationEvent { Character = squad[0], Location = to });
        Assert.Single(moves);
    }

    [Fact]
    public void AWorldClickOutsideBattleWalksTheLeaderOnceAndTheSquadFollows()
    {
        List<Character> squad = arenaSquad();
        GameState.CurrentMission = new Mission();
        // The mission is cleared again by cleanup after the test.
        cleanup.Add(() => GameState.CurrentMission = null);
        GameState.FollowLeader = squad[0];
        GameState.FollowModeEnabled = true;
        List<MoveToLocationEvent> moves = Record<MoveToLocationEvent>(cleanup);

        Host.MousePosition = new Vector3(4.5f, 1.5f, 0f);
        Host.Press("MouseLeftClick");
        Host.Frames(120);
        // The click is over: the pointer moving on sends nobody.
        Host.MousePosition = new Vector3(4.5f, 5.5f, 0f);
        Host.Frames(120);

        // Exactly one move is raised for the leader, however long the pointer stays or moves on.
        Assert.Single(moves, m => m.Character == squad[0]);
        Assert.Equal(new Vector3(4.5f, 1.5f, 0f), squad[0].Position);
        // The next member ends within 1.5 units of the leader.
        Assert.True(Vector3.Distance(squad[1].Position, squad[0].Position) <= 1.5f);
        Assert.Empty(Host.Exceptions);
    }

    // ---- helpers ----

    private void boot()
    {
        // Loads the start scene through SceneBuilder; three frames let its managers start.
        SceneManager.LoadScene(GameSettings.StartScene);
        Host.Frames(3);
    }

    /// <summary>
    /// A scanned 12x12 grid (cells on half units) with a game in play, the battle's managers, and
    /// the squad of the new game placed on it; the alert is low.
    /// </summary>
    private List<Character> arenaSquad()
    {
        // Grid12 builds the grid, and Scan runs before the managers and characters are created.
        Grid12().Scan();

        new GameObject("Game State").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
        new GameObject("Battle Manager").AddComponent<BattleManager>();
        new GameObject("Board Manager").AddComponent<BoardManager>();
        new GameObject("Follow Manager").AddComponent<FollowManager>();
        // Low is set after the new game so the squad moves with the alert at that level.
        AlertLevelManager.currentLevel = AlertLevel.Low;

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Battle/player");
        List<Character> squad = GameState.Team.Take(3).ToList();
        for (int i = 0; i < squad.Count; i++)
        {
            // Members stand in a column at (1.5,1.5), (1.5,2.5) and (1.5,3.5), on cell centres.
            ArenaManager.CreateCharacter(squad[i], new Vector3(1.5f, 1.5f + i, 0f), prefab, "Player");
        }
        return squad;
    }

    private void loadArena()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameState.instance.NewGame(0, false);
        Objective objective = new Objective();
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        // The first sub among the assets joins the objective's inventory with the team.
        objective.Inventory.AddSub(new Sub { Asset = AssetFinder.AllSubs.First() });
        GameState.CurrentObjective = objective;

        // The first easy grouping of the Raiders faction supplies the mission's enemies.
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Faction == Character.Faction.Raiders && g.Difficulty == Mission.Difficulty.Easy);
        StationMission(new Mission { ID = "minimap" }, grouping, MissionEncounter.Outcome.Eliminate, 3);

        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ArenaScene });
        // 30 frames for the arena scene to load before the scene name is checked.
        Host.Frames(30);
        Assert.Equal(GameSettings.ArenaScene, GameManager.CurrentSceneName);
    }

    private static StatsAndAchievements platformStats()
    {
        // The manager keeps its platform object in a private field, read here by reflection.
        FieldInfo gog = typeof(AchievementsManager).GetField("gog", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((GalaxyManager)gog.GetValue(AchievementsManager.instance)).StatsAndAchievements;
    }

    private static Toggle toggle(FollowModeUI form, string field)
    {
        // Reads a private toggle field of the form by its name.
        return (Toggle)typeof(FollowModeUI).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    private static GameObject find(string name)
    {
        // Returns the first object in the scene with exactly this name; First throws when none
        // exists.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == name);
    }

    private static string text(string name)
    {
        // Returns the text of the first label on an object with exactly this name; First throws
        // when none exists.
        return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.gameObject.name == name).text;
    }
}
