/*
 * Checks campaign pieces outside battle by building what each test needs from shipped assets or
 * bare objects and asking one component for its result. xUnit builds a new instance for each test,
 * so the constructor resets the world and starts a new game on a fresh GameState every time. The
 * title test also resets the host and gives it its own scene builder, so loading a scene by name
 * instantiates chosen prefabs.
 */
using System.Collections.Generic;
using System.Linq;
using Dialog;
using GameEvents;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The campaign map and what sets out from it: the objectives laid over a zone, the area maps and
/// their paths, the area display, the difficulties a mission may launch at, the title screen's
/// scene and a speaker's dialog starting over.
/// </summary>
public class CampaignMapTests
{
    public CampaignMapTests()
    {
        TestEnvironment.ResetWorld();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
    }

    // ---- the title screen ----

    [Fact]
    public void TheTitleSpawnsTheSubAtItsSetPiecePoint()
    {
        // Stored preferences are cleared and the host reset, so neither saved settings nor earlier
        // host state affect the scene flow.
        PlayerPrefs.DeleteAll();
        Host.Reset();
        Screen.SetResolution(1920, 1080, true);
        // Builds each scene by name from a list of prefabs: the start scene from its game manager,
        // the title scene from its map, manager, camera and canvas, and any other scene empty.
        Host.SceneBuilder = name =>
        {
            string[] paths = name == GameSettings.StartScene ? new[] { "Scenes/Start/GameManager" }
                : name == GameSettings.TitleScene ? new[] { "Scenes/Title/Map", "Scenes/Title/TitleManager", "Scenes/Title/Main Camera", "Scenes/Title/Canvas" }
                : new string[0];
            foreach (string path in paths)
            {
                GameObject prefab = Resources.Load<GameObject>(path);
                // Each instance is renamed to its prefab's bare name, without Unity's "(Clone)"
                // suffix.
                Object.Instantiate(prefab).name = prefab.name;
            }
        };
        SceneManager.LoadScene(GameSettings.StartScene);
        // The start scene must move on to the title scene within these 120 frames.
        Host.Frames(120);

        Assert.Equal(GameSettings.TitleScene, SceneManager.GetActiveScene().name);
        // Exactly one spawn point carries the set-piece tag, and an object whose name starts with
        // "sub_" must stand exactly on it.
        Vector3 point = Object.FindObjectsOfType<ArenaSpawnPoint>().Single(s => s.CompareTag("Setpiece Spawn")).transform.position;
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("sub_") && t.position == point);
    }

    // ---- the mission loadout ----

    [Fact]
    public void AMissionAssetOfOneDifficultyOffersThatDifficultyAlone()
    {
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Faction != Character.Faction.Turrets);
        // A station mission against a grouping that is not turrets; its asset is then replaced by
        // the tutorial asset, whose difficulty the buttons must follow.
        Mission mission = StationMission(new Mission { ID = "test", CodeName = "Test Mission" }, grouping, MissionEncounter.Outcome.Eliminate, 5);
        mission.Asset = AssetFinder.AllMissions.Single(a => a.name == GameSettings.TutorialAssetName);

        GameObject loadout = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/LoadoutMission"));
        loadout.SendMessage("SetMission", mission);

        DifficultyButton[] buttons = loadout.GetComponentsInChildren<DifficultyButton>();
        Assert.True(buttons.Length > 1);
        // The button's difficulty is private, so it is read by reflection.
        System.Reflection.FieldInfo difficulty = typeof(DifficultyButton).GetField("difficulty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Each button is interactable exactly when its difficulty equals the asset's.
        Assert.All(buttons, b => Assert.Equal((Mission.Difficulty)difficulty.GetValue(b) == mission.Asset.Difficulty, b.Interactable));
    }

    // ---- the objectives of a zone ----

    [Fact]
    public void AZoneWithNoAreaFarEnoughForTheGoalGivesNoObjective()
    {
        // Two areas side by side: the one beside the start is never a goal, and the start alone
        // is too near for an Impossible objective.
        ZoneAsset asset = ScriptableObject.CreateInstance<ZoneAsset>();
        asset.name = "narrows";
        asset.Faction = Character.Faction.Raiders;
        asset.MinDifficulty = Mission.Difficulty.Impossible;
        asset.MaxDifficulty = Mission.Difficulty.Impossible;
        asset.UnlockLevel = 1;
        asset.Columns = 2;
        asset.Rows = 1;

        // The builder yields null for this two-by-one zone rather than throwing.
        Assert.Null(new ObjectiveBuilder { Zone = Zone.Create(asset) }.Objective);
    }

    // ---- the area map ----

    [Fact]
    public void AnAreaOfUnsetTypeTradesAtTheRatesOfTheTypeItIsGiven()
    {
        // MapAreaType is never set, so it keeps its default value.
        MapArea area = new MapArea { ID = "area" };

        float buyMult = area.BuyMult;
        // Single also requires exactly one area type asset for that default type.
        Assert.Equal(AssetFinder.AllMapAreaTypes.Single(t => t.MapAreaType == area.MapAreaType).BuyMult, buyMult);
    }

    [Fact]
    public void APathIsFoundPastAMissionThatLeadsNowhere()
    {
        Mission start = new Mission { ID = "start", GridLocation = new Vector2(0, 0), NodeConnections = new[] { "next", "dead end" } };
        Mission next = new Mission { ID = "next", GridLocation = new Vector2(1, 0), NodeConnections = new[] { "start" } };
        Mission deadEnd = new Mission { ID = "dead end", GridLocation = new Vector2(0, 1), NodeConnections = new string[0] };
        ProcMapPath path = new ProcMapPath();
        // The nodes are given with the dead end between start and next.
        path.SetNodes(new List<Mission> { start, deadEnd, next });

        // The path holds both ends, start then next, and never enters the dead end.
        Assert.Equal(new List<Vector2> { start.GridLocation, next.GridLocation }, path.GetShortestPath(start.GridLocation, next.GridLocation));
    }

    [Fact]
    public void TheAreaDisplayWaitsForItsAreaBeforeItRefreshes()
    {
        MapAreaDisplay display = new GameObject("Area Display").AddComponent<MapAreaDisplay>();
        // Both events arrive although no area was ever given to the display; the test passes only
        // if neither raises an exception.
        Events.instance.Raise(new TransitionMapEvent());
        Events.instance.Raise(new MapAreaCompletedEvent());
        Assert.Empty(Host.Exceptions);
        Object.Destroy(display.gameObject);
    }

    // ---- dialog ----

    [Fact]
    public void AResetDialogStartsAgainAtTheFirstLine()
    {
        // Three lines under the id "first", given as YAML text.
        DialogTree tree = new DialogTree
        {
            DialogAsset = new TextAsset("- id: first\n  dialog:\n    - line: \"One.\"\n    - line: \"Two.\"\n    - line: \"Three.\"\n")
        };
        Assert.Equal("One.", tree.GetNextLine().Line);
        Assert.Equal("Two.", tree.GetNextLine().Line);

        // The reset comes after two lines have been read; the next line must be the first again.
        tree.ResetDialogBranch();

        Assert.Equal("One.", tree.GetNextLine().Line);
    }
}
