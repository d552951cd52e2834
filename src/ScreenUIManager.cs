/*
 * Runs the login sequence that leads into the panel screens, and handles a few debug hotkeys. A
 * scene-loaded event (skipped after a completed objective) or an objective-shown event raises
 * SceneStartEvent, and each one starts the login coroutine. The coroutine resets team health and
 * waits, then holds while a modal is open. After that it plays the login animation and sound,
 * shows the Panels screen and raises ScreenStartEvent. The modalOpen flag is the shared state:
 * onObjectiveShown sets it and CloseModalEvent clears it.
 */
using System.Collections;
using UnityEngine;

public class ScreenUIManager : ScreenManager<ScreenUIManager.Screen>
{
	[SerializeField] private GameObject loginScreen;

	private GameEvents.GameEvent lastEvent;
	
	private Animator controller;
	private bool modalOpen;
	
	public enum Screen
	{
		None,
		Panels,
		Login
	}

	private ScreenUIManager.Screen previous;

	protected override void Awake()
	{
		// loginScreen must be assigned in the inspector, because login later drives this
		// Animator's "login" bool.
		controller = loginScreen.GetComponentInChildren<Animator>();

		// Starts with no modal open, so a login that is not preceded by an objective does not
		// block.
		closeModals();

		base.Awake();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		GameEvents.Events.instance.AddListener<GameEvents.SceneWasLoadedEvent>(onSceneWasLoaded);
		GameEvents.Events.instance.AddListener<GameEvents.SceneStartEvent>(onSceneStart);
		GameEvents.Events.instance.AddListener<GameEvents.CloseModalEvent>(onCloseModal);
		GameEvents.Events.instance.AddListener<GameEvents.ObjectiveShownEvent>(onObjectiveShown);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		GameEvents.Events.instance.RemoveListener<GameEvents.SceneWasLoadedEvent>(onSceneWasLoaded);
		GameEvents.Events.instance.RemoveListener<GameEvents.SceneStartEvent>(onSceneStart);
		GameEvents.Events.instance.RemoveListener<GameEvents.CloseModalEvent>(onCloseModal);
		GameEvents.Events.instance.RemoveListener<GameEvents.ObjectiveShownEvent>(onObjectiveShown);
	}

	private void Start()
	{
		GameEvents.Events.instance.Raise(new GameEvents.UpdateCursorEvent
		{
			Type = CustomCursorAsset.CursorType.Default
		});
		
		// ScreenStartEvent is raised here at Start and again at the end of each login run.
		GameEvents.Events.instance.Raise(new GameEvents.ScreenStartEvent());
	}

	private void Update()
	{
		// Each hotkey works only in debug mode and reads the Game input layer.
		if (GameManager.DebugMode && InputConsolidated.IsButtonDown("Debug Get Credits", InputConsolidated.InputLayer.Game, false))
		{
			// Credits are changed directly, so characters are refreshed and the state saved by
			// event.
			GameState.BaseInventory.Credits += 1000;

			GameEvents.Events.instance.Raise(new GameEvents.RefreshCharactersEvent());
			GameEvents.Events.instance.Raise(new GameEvents.SaveStateEvent());
		}

		if (GameManager.DebugMode && InputConsolidated.IsButtonDown("Debug Get Fuel", InputConsolidated.InputLayer.Game, false))
		{
			// Fuel goes through a ResourceChangedEvent adding 5 with a notification, not a direct
			// edit.
			GameEvents.Events.instance.Raise(new GameEvents.ResourceChangedEvent
			{
				Resource = Objective.Resource.Fuel,
				Value = 5,
				ShowNotification = true
			});
		}

		if (GameManager.DebugMode && InputConsolidated.IsButtonDown("Debug Unlock Mercs", InputConsolidated.InputLayer.Game, false))
		{
			foreach (var merc in GameState.instance.SaveData.Inventory.Mercs)
			{
				// Unlocks every merc in the save inventory at once.
				merc.IsLocked = false;
			}

			GameEvents.Events.instance.Raise(new GameEvents.RefreshCharactersEvent());
			GameEvents.Events.instance.Raise(new GameEvents.SaveStateEvent());
		}
	}

	private void onObjectiveShown(GameEvents.ObjectiveShownEvent e)
	{
		// The objective shows in a modal, which login waits for.
		modalOpen = true;
		// The modal flag is set before the scene start, so the login run started here waits at its
		// modal loop until a CloseModalEvent clears it.
		showScreen(Screen.Login);
		GameEvents.Events.instance.Raise(new GameEvents.SceneStartEvent());
	}
	
	private void onSceneWasLoaded(GameEvents.SceneWasLoadedEvent e)
	{
		// Loading is cleared on every scene load, even when scene start is skipped.
		GameEvents.Events.instance.Raise(new GameEvents.ClearLoadingEvent());

		//circumvent syncstats after launch level
		if (GameState.CompletedObjective == null)
		{
			GameEvents.Events.instance.Raise(new GameEvents.SceneStartEvent());
		}
	}

	private void onSceneStart(GameEvents.SceneStartEvent e)
	{
		// Every SceneStartEvent starts its own coroutine, so two events run two logins side by
		// side.
		StartCoroutine(login());
	}

	private IEnumerator login()
	{
		foreach (var merc in GameState.Team)
		{
			merc.ResetHealth();
		}

		// Scaled time, so a zero time scale would hold login here.
		yield return new WaitForSeconds(1f);

		// Polls once per frame until the modal flag clears.
		while (modalOpen)
		{
			yield return null;
		}

		controller.SetBool(Animator.StringToHash("login"), true);

		SoundManager.PlayClip(SoundEffects.Type.LogIn);

		yield return new WaitForSeconds(1.5f);
		
		GameEvents.Events.instance.Raise(new GameEvents.StartUpComputerEvent());

		// A short gap lets StartUpComputerEvent handlers run before Panels is shown.
		yield return new WaitForSeconds(0.1f);
		
		showScreen(Screen.Panels);
		
		GameEvents.Events.instance.Raise(new GameEvents.ScreenStartEvent());
	}

	private void onCloseModal(GameEvents.CloseModalEvent e)
	{
		// Ignored when no modal is open. Closing only clears the flag that login polls.
		if (modalOpen)
		{
			closeModals();
		}
	}

	private void closeModals()
	{
		modalOpen = false;
	}

	/// <summary>
	/// This manager needs no per-screen setup, and its start screen is always Login.
	/// </summary>
	protected override void startupScreen(Screen screen) { }
	protected override Screen getStartScreen() { return Screen.Login; }
}
