using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The start and the title screen, played from the start scene as the example host builds it
/// (the same prefabs in Resources/Scenes).
/// </summary>
public class StartTitleTests
{
    private static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]>
    {
        { GameSettings.StartScene, new[] { "Scenes/Start/GameManager" } },
        { GameSettings.TitleScene, new[] { "Scenes/Title/Map", "Scenes/Title/TitleManager", "Scenes/Title/Main Camera", "Scenes/Title/Canvas" } },
    };

    public StartTitleTests()
    {
        TestEnvironment.Init();
        PlayerPrefs.DeleteAll();
        Host.Reset();
        Screen.SetResolution(1920, 1080, true);
        Host.SceneBuilder = name =>
        {
            string[] paths;
            if (scenes.TryGetValue(name, out paths))
            {
                foreach (string path in paths)
                {
                    GameObject prefab = Resources.Load<GameObject>(path);
                    Object.Instantiate(prefab).name = prefab.name;
                }
            }
        };
        SceneManager.LoadScene(GameSettings.StartScene);
        Host.Frames(120);
        // A mouse click puts the input back on the mouse after a test that used a controller.
        Host.Press("Mouse0");
        Host.Step();
    }

    private static GameObject find(string name)
    {
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    private static void click(string name)
    {
        Click(find(name));
        Host.Frames(10);
    }

    private static void press(string action)
    {
        Host.Press(action);
        Host.Frames(10);
    }

    private static string menuHeading
    {
        get { return find("Heading").GetComponent<TextMeshProUGUI>().text; }
    }

    [Fact]
    public void TheStartLoadsTheTitleWithItsTeamAndTheMenuOnItsFirstTab()
    {
        Assert.Equal(GameSettings.TitleScene, SceneManager.GetActiveScene().name);
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("TitlePlayer")));
        Assert.Equal("Saves", menuHeading);
        Assert.NotNull(find("NewGame"));
        Assert.NotNull(GameState.instance);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheStartAppliesTheStoredRunInBackground()
    {
        Application.runInBackground = false;
        Host.Reset();
        SceneManager.LoadScene(GameSettings.StartScene);
        Host.Frames(3);

        Assert.True(Application.runInBackground);
    }

    [Fact]
    public void SettingsTogglesAndSlidersChangeTheirSettings()
    {
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Settings });
        Host.Frames(10);

        click("Screenshake");
        click("Windowed");
        find("DeadZone").GetComponentInChildren<Slider>().value = 0.8f;

        Assert.False(Settings.DoScreenshake);
        Assert.Equal(0, PlayerPrefs.GetInt("DoScreenshake", 1));
        Assert.False(Screen.fullScreen);
        Assert.Equal(0.5f, Settings.DeadZone);
        Assert.Equal("50%", find("DeadZone").transform.Find("Value").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheMenuKeyOpensTheMenuAndTheSettingsKeyTheSettingsModal()
    {
        GameObject overlay = Object.Instantiate(Resources.Load<GameObject>("Scenes/Start/Overlay"));
        Events.instance.Raise(new HideMenuEvent());
        Host.Frames(2);

        press(GameActions.OpenMenu);
        Assert.True(MainMenu.IsOpen);
        Assert.Equal("Saves", menuHeading);
        press(GameActions.UICancel);
        // The title's menu has no Help tab: the help key opens nothing.
        press(GameActions.OpenHelp);
        Assert.False(MainMenu.IsOpen);
        press(GameActions.OpenSettings);

        Transform modal = overlay.transform.Find("Settings Modal/Modal");
        Assert.True(modal.gameObject.activeSelf);
        Assert.Equal(Settings.ShowHelp, modal.Find("Help").GetComponent<Toggle>().isOn);
        Click(modal.gameObject);
        Assert.False(modal.gameObject.activeSelf);
    }

    [Fact]
    public void TheCreditsButtonOpensTheCreditsTabWithTheCreditsText()
    {
        click("CloseMenu");
        click("OpenCredits");

        Assert.Equal("Credits", menuHeading);
        string credits = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "UI", "data", "credits.txt"));
        Assert.Equal(credits, find("Credits").transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void QuitAsksFirstThenReturnsToTheTitle()
    {
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Menu });
        Host.Frames(10);
        GameObject oldMenu = find("MainMenu");

        click("QuitToTitle");
        Assert.Equal("Are you sure you want to quit and return to the title screen?", find("Message").GetComponent<TextMeshProUGUI>().text);
        click("Cancel");
        Assert.True(oldMenu != null);
        Assert.Null(find("Message"));

        click("QuitToTitle");
        click("OK");
        Assert.True(oldMenu == null);
        Assert.Equal(GameSettings.TitleScene, SceneManager.GetActiveScene().name);
        Assert.Equal("Saves", menuHeading);
    }

    [Fact]
    public void ExitAsksFirstThenQuitsTheGame()
    {
        click("Exit");
        Assert.False(Host.QuitRequested);
        click("OK");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TabsFollowTheUIActionsAndCancelClosesTheMenu()
    {
        click("LoadGame");
        Assert.Equal("Saves", menuHeading);
        Assert.True(GameManager.IsPaused);

        press(GameActions.UIShoulderNext);
        Assert.Equal("Menu", menuHeading);
        press(GameActions.UITriggerPrevious);
        Assert.Equal("Saves", menuHeading);
        press(GameActions.UITriggerPrevious);
        Assert.Equal("Music", menuHeading);

        press(GameActions.UICancel);
        Assert.False(MainMenu.IsOpen);
        Assert.False(GameManager.IsPaused);
    }

    [Fact]
    public void WhatWaitsForTheMenuRunsWhenItCloses()
    {
        int runs = 0;
        Events.instance.Raise(new ShowMenuEvent());
        GameManager.RegisterUnPauseEvent(() => runs++);
        Assert.Equal(0, runs);

        Events.instance.Raise(new HideMenuEvent());
        Assert.Equal(1, runs);
        GameManager.RegisterUnPauseEvent(() => runs++);
        Assert.Equal(2, runs);
    }

    [Fact]
    public void EachScreenModeKeepsTheResolutionChosenInIt()
    {
        Events.instance.Raise(new UpdateScreenResolutionEvent { Index = 1 });
        Events.instance.Raise(new UpdateFullscreenEvent { Fullscreen = false });
        Events.instance.Raise(new UpdateScreenResolutionEvent { Index = 0 });
        Assert.Equal(1280, Screen.width);

        Events.instance.Raise(new UpdateFullscreenEvent { Fullscreen = true });
        Assert.Equal(1600, Screen.width);
        Events.instance.Raise(new UpdateFullscreenEvent { Fullscreen = false });
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Settings.WindowedHeight);
    }
}
