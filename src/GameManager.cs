using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameEvents;

/// <summary>
/// The persistent game bootstrap: one instance survives scene loads. Created in the start scene, it
/// adds the game state beside itself and loads the title. It answers which kind of scene is running
/// (by the active scene's name against the GameSettings scene names), whether the game is paused
/// (while the menu is open), and holds callbacks that must wait until the game is unpaused. It
/// starts and loads games, changes scenes, opens and closes the menu, and quits. Each time a scene
/// has loaded it tells the game so (SceneWasLoadedEvent, then ScreenStartEvent).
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

    private LaunchObjectiveEvent objectiveLaunched;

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
        Application.runInBackground = Settings.RunInBackground;
        gameObject.GetOrAddComponent<GameState>();
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += onSceneLoaded;
        Events.instance.AddListener<StartGameEvent>(onStartGame);
        Events.instance.AddListener<LoadSceneEvent>(onLoadScene);
        Events.instance.AddListener<RetryMissionEvent>(onRetryMission);
        Events.instance.AddListener<QuitEvent>(onQuit);
        Events.instance.AddListener<ExitEvent>(onExit);
        Events.instance.AddListener<ShowMenuEvent>(onShowMenu);
        Events.instance.AddListener<HideMenuEvent>(onHideMenu);
        Events.instance.AddListener<ShowCreditsEvent>(onShowCredits);
        Events.instance.AddListener<OpenBugReportEvent>(onOpenBugReport);
        Events.instance.AddListener<LaunchObjectiveEvent>(onLaunchObjective);
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
        Events.instance.RemoveListener<StartGameEvent>(onStartGame);
        Events.instance.RemoveListener<LoadSceneEvent>(onLoadScene);
        Events.instance.RemoveListener<RetryMissionEvent>(onRetryMission);
        Events.instance.RemoveListener<QuitEvent>(onQuit);
        Events.instance.RemoveListener<ExitEvent>(onExit);
        Events.instance.RemoveListener<ShowMenuEvent>(onShowMenu);
        Events.instance.RemoveListener<HideMenuEvent>(onHideMenu);
        Events.instance.RemoveListener<ShowCreditsEvent>(onShowCredits);
        Events.instance.RemoveListener<OpenBugReportEvent>(onOpenBugReport);
        Events.instance.RemoveListener<LaunchObjectiveEvent>(onLaunchObjective);
    }

    /// <summary>
    /// The start scene holds only the bootstrap; the title follows.
    /// </summary>
    private void Start()
    {
        if (CurrentSceneName == GameSettings.StartScene)
        {
            loadScene(GameSettings.TitleScene);
        }
    }

    /// <summary>
    /// The menu, help and settings keys, while no panel takes the input: the menu opens on its first
    /// screen or, in the arena (the only menu with a Help tab), on Help, the settings modal on
    /// ShowSettingsEvent. The Toggle Debug action switches debug mode on and off.
    /// </summary>
    private void Update()
    {
        if (InputConsolidated.IsButtonDown(GameActions.ToggleDebug, InputConsolidated.InputLayer.Game, false))
        {
            debugMode = !debugMode;
        }
        if (InputConsolidated.IsButtonDown(GameActions.OpenMenu, InputConsolidated.InputLayer.Game))
        {
            Events.instance.Raise(new ShowMenuEvent());
        }
        else if (IsArenaScene && InputConsolidated.IsButtonDown(GameActions.OpenHelp, InputConsolidated.InputLayer.Game))
        {
            Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Help });
        }
        else if (InputConsolidated.IsButtonDown(GameActions.OpenSettings, InputConsolidated.InputLayer.Game))
        {
            Events.instance.Raise(new ShowSettingsEvent());
        }
    }

    /// <summary>
    /// A new game goes to the prologue when the player chose it, else to the base; a saved game
    /// goes to the base. Either ends a pending retry, as a quit to the title does.
    /// </summary>
    private void onStartGame(StartGameEvent e)
    {
        GameState.instance.IsRetry = false;
        if (e.Type == GameType.New)
        {
            GameState.instance.NewGame(e.SaveSlot, e.Tutorial);
            loadScene(e.Tutorial ? GameSettings.PrologScene : GameSettings.BaseScene);
        }
        else
        {
            GameState.instance.LoadGame(e.SaveSlot);
            loadScene(GameSettings.BaseScene);
        }
        // With a save in play: barks, tutorial hints and encounters, then the achievements repair.
        StartCoroutine(AssetFinder.LoadSerializedAssets());
    }

    /// <summary>
    /// A scene the game asks for ends a retry: the retried mission is left, or launched again from
    /// its loadout.
    /// </summary>
    private void onLoadScene(LoadSceneEvent e)
    {
        GameState.instance.IsRetry = false;
        loadScene(e.Name);
    }

    /// <summary>
    /// The base opens the retried mission's loadout (PanelScreenManager), whose Launch plays it again;
    /// the tutorial, which the base does not launch, loads its own scene again.
    /// </summary>
    private void onRetryMission(RetryMissionEvent e)
    {
        GameState.instance.IsRetry = true;
        loadScene(e.Mission != null && e.Mission.IsTutorial ? GameSettings.TutorialScene : GameSettings.BaseScene);
    }

    private void onQuit(QuitEvent e)
    {
        GameState.instance.IsRetry = false;
        loadScene(GameSettings.TitleScene);
    }

    private void onExit(ExitEvent e)
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens the scene's menu on the screen asked for (None opens its first screen) and pauses the
    /// game while it is open.
    /// </summary>
    private void onShowMenu(ShowMenuEvent e)
    {
        MainMenu menu = findMainMenu();
        if (menu == null)
        {
            return;
        }
        IsPaused = true;
        menu.gameObject.SetActive(true);
        if (objectiveLaunched != null)
        {
            menu.SendMessage("onLaunchObjective", objectiveLaunched);
            objectiveLaunched = null;
        }
        Events.instance.Raise(new ShowScreenEvent<MainMenu.Screen> { Screen = e.Screen, Character = e.Character });
    }

    /// <summary>
    /// Closes the menu and runs what waited for the game to go on.
    /// </summary>
    private void onHideMenu(HideMenuEvent e)
    {
        MainMenu menu = findMainMenu();
        if (menu != null)
        {
            menu.gameObject.SetActive(false);
        }
        unPause();
    }

    /// <summary>
    /// The bug report page named by the remote settings.
    /// </summary>
    private void onOpenBugReport(OpenBugReportEvent e)
    {
        Application.OpenURL(GameState.instance.GetSetting(WebSettings.bug_report_link, GameSettings.community_url));
    }

    /// <summary>
    /// The menu, closed, does not hear a launch: it is told when it opens next, so that its tabs follow
    /// the objective.
    /// </summary>
    private void onLaunchObjective(LaunchObjectiveEvent e)
    {
        objectiveLaunched = e;
    }

    private void onShowCredits(ShowCreditsEvent e)
    {
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Credits });
    }

    private static MainMenu findMainMenu()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            MainMenu menu = root.GetComponentInChildren<MainMenu>(true);
            if (menu != null)
            {
                return menu;
            }
        }
        return null;
    }

    private static void unPause()
    {
        IsPaused = false;
        List<Action> waiting = new List<Action>(unPauseEvents);
        unPauseEvents.Clear();
        foreach (Action action in waiting)
        {
            action();
        }
    }

    /// <summary>
    /// The scene loads at the next frame, as the engine does, so the object that asked finishes
    /// its frame first.
    /// </summary>
    private void loadScene(string sceneName)
    {
        StartCoroutine(loadSceneNextFrame(sceneName));
    }

    private IEnumerator loadSceneNextFrame(string sceneName)
    {
        yield return null;
        Debug.LogFormat("load scene {0}", sceneName);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// A new scene starts unpaused: the menu that paused the last one is gone, and with it what
    /// waited for it.
    /// </summary>
    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (instance != this)
        {
            return;
        }
        IsPaused = false;
        unPauseEvents.Clear();
        Events.instance.Raise(new SceneWasLoadedEvent());
        Events.instance.Raise(new ScreenStartEvent());
    }
}
