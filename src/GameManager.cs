using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameEvents;

/// <summary>
/// The persistent game bootstrap: one instance survives scene loads. Answers which kind of scene
/// is running (by the active scene's name against the GameSettings scene names), whether the game
/// is paused, and holds callbacks that must wait until the game is unpaused. Each time a scene has
/// loaded it tells the game so (SceneWasLoadedEvent).
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameType
    {
        New,
        Continue
    }

    public static GameManager instance;

    [SerializeField] private bool debugMode;

    [SerializeField] private bool testScene;

    private static readonly List<Action> unPauseEvents = new List<Action>();

    public static bool IsPaused { get; private set; }

    public static bool CanAcceptInput
    {
        get { return !IsPaused; }
    }

    public static bool DebugMode
    {
        get { return instance != null && instance.debugMode; }
    }

    public static string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static bool IsTitleScene
    {
        get { return CurrentSceneName == GameSettings.TitleScene; }
    }

    /// <summary>
    /// The tutorial arena is an arena scene too.
    /// </summary>
    public static bool IsArenaScene
    {
        get { return CurrentSceneName == GameSettings.ArenaScene || IsTutorialScene; }
    }

    public static bool IsTutorialScene
    {
        get { return CurrentSceneName == GameSettings.TutorialScene; }
    }

    public static bool IsBaseScene
    {
        get { return CurrentSceneName == GameSettings.BaseScene; }
    }

    public static bool IsCutscene
    {
        get { return CurrentSceneName == GameSettings.IntroScene || CurrentSceneName == GameSettings.PrologScene; }
    }

    public static bool IsDemoScene
    {
        get { return CurrentSceneName == GameSettings.ConventionScene; }
    }

    /// <summary>
    /// Set on the scene's GameManager; a test scene can also be an arena or demo scene.
    /// </summary>
    public static bool IsTestScene
    {
        get { return instance != null && instance.testScene; }
    }

    public static bool IsTutorial
    {
        get { return GameState.CurrentMission != null && GameState.CurrentMission.IsTutorial; }
    }

    /// <summary>
    /// The static scene data whose scene name is the active scene's; null for scenes without one.
    /// </summary>
    public ISceneData SceneData
    {
        get { return AssetFinder.AllGameScenes.FirstOrDefault(s => s.SceneName == CurrentSceneName); }
    }

    /// <summary>
    /// Runs the action now, or once the game is unpaused if it is paused.
    /// </summary>
    public static void RegisterUnPauseEvent(Action action)
    {
        if (IsPaused)
        {
            unPauseEvents.Add(action);
        }
        else
        {
            action();
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += onSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (instance != this)
        {
            return;
        }
        Events.instance.Raise(new SceneWasLoadedEvent());
    }
}
