/*
 * Runs the in-game tabbed menu: picks the tabs from the current scene and game state, builds one
 * tab button per screen, and switches screens when a button is clicked or a controller trigger or
 * shoulder button is pressed. All switching goes through a ShowScreenEvent, which reaches
 * onShowScreen, then the base screen logic, then showScreen and startupScreen. refreshScreens
 * rebuilds the buttons, panels and cached screen list only while arePanelsChanged is set. That
 * flag starts true and is set again by LaunchObjectiveEvent. After each switch, only the open
 * screen's UIPanel stays registered for input, and the matching tab button is marked selected one
 * frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static GameEvents.Events;

public class MainMenu : ScreenManager<MainMenu.Screen>
{
	public enum Screen
	{
		None,
		Saves,
		Credits,
		BugReport,
		Settings,
		Mission,
		Help,
		Music,
		Screen,
		Team,
		Menu,
		Gameplay,
		Objective,
		Enemies,
		Options
	}

	/// <summary>
	/// True only while this menu is enabled; set in OnEnable and cleared in OnDisable.
	/// </summary>
	public static bool IsOpen;
	[SerializeField] private Transform buttonParent;
	[SerializeField] private GameObject buttonPrefab;
	[SerializeField] private TextMeshProUGUI titleDisplay;
	[SerializeField] private ButtonUI[] closeButtons;

	private Dictionary<Screen, ButtonUI> buttons;
	private Dictionary<Screen, UIPanel> panels;
	private bool init;
	/// <summary>
	/// Starts true so the first refresh builds the buttons.
	/// </summary>
	private bool arePanelsChanged = true;
	private Character character;
	private Objective objective;
	private bool isShowing = false;
	/// <summary>
	/// Cached tab order from getScreens; set to null by refreshScreens so the list is worked out
	/// again.
	/// </summary>
	private Screen[] _screens;

	protected override void Awake()
	{
		base.Awake();
		foreach(var button in closeButtons)
		{
			button.OnClick = onClickClose;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		instance.AddListener<LaunchObjectiveEvent>(onLaunchObjective);

		IsOpen = true;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		InputConsolidated.RemovePanels(transform);
		instance.RemoveListener<LaunchObjectiveEvent>(onLaunchObjective);

		IsOpen = false;
	}

	private void Start()
	{
		init = true;
	}

	/// <summary>
	/// Controller tab switching is checked only when no game-mode or confirm modal is open.
	/// Triggers switch tabs on every screen. Shoulder buttons are ignored on Team and Enemies.
	/// </summary>
	private void Update()
	{
		if (InputConsolidated.IsControllerInUse && !GameModeUI.IsOpen && !ConfirmModal.IsOpen)
		{
			if (InputConsolidated.IsButtonDown("UITriggerNext", InputConsolidated.InputLayer.Modal, false))
			{
				StartCoroutine(showScreenAndWait(nextScreen));
			}
			else if (InputConsolidated.IsButtonDown("UITriggerPrevious", InputConsolidated.InputLayer.Modal, false))
			{
				StartCoroutine(showScreenAndWait(previousScreen));
			}
			else
			{
				if (open == Screen.Team || open == Screen.Enemies)
				{
					//Do Nothing
				}
				else if (InputConsolidated.IsButtonDown("UIShoulderNext", InputConsolidated.InputLayer.Modal, false))
				{
					StartCoroutine(showScreenAndWait(nextScreen));
				}
				else if (InputConsolidated.IsButtonDown("UIShoulderPrevious", InputConsolidated.InputLayer.Modal, false))
				{
					StartCoroutine(showScreenAndWait(previousScreen));
				}
			}
		}

		//  fix input on enemies screen
		if (panels[open] != InputConsolidated.CurrentPanel && open == Screen.Enemies)
		{
			InputConsolidated.AddPanel(panels[open]);
		}
	}

	/// <summary>
	/// Throttles switching: while isShowing is set, further requests are dropped, so a held or
	/// repeated press changes at most one tab per 0.1 seconds.
	/// </summary>
	private IEnumerator showScreenAndWait(Screen screen)
	{
		if(!isShowing)
		{
			isShowing = true;
			instance.Raise(new ShowScreenEvent<Screen> {Screen = screen});
			yield return new WaitForSeconds(0.1f);
			isShowing = false;
		}
	}

	private void onLaunchObjective(LaunchObjectiveEvent e)
	{
		arePanelsChanged = true;
	}

	/// <summary>
	/// Cancelling on any screen's panel hides the whole menu, not just that screen.
	/// </summary>
	private void onCancel(UIPanel panel)
	{
		Debug.LogFormat("cancel {0}", openScreen.name);

		instance.Raise(new HideMenuEvent());
	}
	
	/// <summary>
	/// Refreshes before the base class handles the event, so the buttons and panels exist for the
	/// new state. It then clears every panel under this menu from InputConsolidated and registers
	/// only the open screen's panel.
	/// </summary>
	protected override void onShowScreen(ShowScreenEvent<Screen> e)
	{
		SoundManager.PlayClip(SoundEffects.Type.TabSwitch);

		instance.Raise(new HideHelpEvent());

		refreshScreens();

		// Stored here and read later by startupScreen for the Team and Enemies screens.
		character = e.Character;

		base.onShowScreen(e);

		InputConsolidated.RemovePanels(transform);
		InputConsolidated.AddPanel(panels[open]);
		StartCoroutine(showSelectedButton(open));
	}

	protected override void showScreen(Screen screen)
	{
		refreshScreens();

		base.showScreen(screen);

		Debug.LogFormat("show screen {0}", open);

		titleDisplay.text = open.ToString();

		if(panels == null)
		{
			panels = new Dictionary<Screen, UIPanel>();
		}
		// Each screen's UIPanel is created once; a rebuild finds it again, so onCancel is taken off
		// before it is added, and is not subscribed twice.
		if(!panels.ContainsKey(screen))
		{
			var panel = openScreen.GetOrAddComponent<UIPanel>();
			panels.Add(screen, panel);
			panel.OnCancelEvent -= onCancel;
			panel.OnCancelEvent += onCancel;
		}
	}



	/// <summary>
	/// The one-frame wait delays marking the button. Exactly the button whose key equals screen
	/// ends up selected, and none if screen has no button.
	/// </summary>
	private IEnumerator showSelectedButton(Screen screen)
	{
		refreshScreens();

		yield return null;
		
		foreach(var button in buttons)
		{
			button.Value.Selected = button.Key == screen;
		}
	}

	/// <summary>
	/// Mission and Objective get the current mission or objective. Team and Enemies get the
	/// character only when one was passed with the event. These SendMessage calls use the default
	/// option, so the screen must have a matching receiver. Every screen then gets Startup, which
	/// may have no receiver.
	/// </summary>
	protected override void startupScreen(Screen screen)
	{
		switch(screen)
		{
			case Screen.Mission:
				openScreen.SendMessage("SetMission", GameState.CurrentMission);
				break;
			case Screen.Objective:
				openScreen.SendMessage("SetObjective", GameState.CurrentObjective);
				break;
			case Screen.Team:
			case Screen.Enemies:
				Debug.LogFormat("startupScreen {0} with character {1}", screen, character != null);

				if (character != null)
				{
					openScreen.SendMessage("SetCharacter", character);
				}
				break;
			case Screen.Menu:
				break;
			case Screen.Gameplay:
				break;
		}

		openScreen.SendMessage("Startup", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// First entry of the scene-dependent list, for example Saves on the title scene.
	/// </summary>
	protected override Screen getStartScreen()
	{
		return getScreens().First();
	}

	/// <summary>
	/// Rebuilds everything tied to the tab set: cached screens, panels, and one instantiated button
	/// per screen under buttonParent. Each button's label is the enum name. Does nothing until
	/// arePanelsChanged is set again.
	/// </summary>
	private void refreshScreens()
	{
		if(arePanelsChanged)
		{
			objective = GameState.CurrentObjective;
			_screens = null;
			panels = new Dictionary<Screen, UIPanel>();
			// The new panels hold no open screen, so the screen asked for next is shown anew.
			open = Screen.None;
			buttonParent.ClearChildren();
			buttons = new Dictionary<Screen, ButtonUI>();
			var screens = getScreens();
			foreach (var screen in screens)
			{
				if (screen == Screen.None) continue;

				var go = buttonPrefab.InstantiatePrefab(buttonParent);
				var button = go.GetComponent<ButtonUI>();
				var label = go.GetComponentInChildren<TextMeshProUGUI>();
				if (button != null)
				{
					buttons.Add(screen, button);
					clickAndLoadScreen(button, screen);
				}
				if (label != null)
				{
					label.text = screen.ToString();
				}
			}
			arePanelsChanged = false;
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins. The title scene comes first, then the tutorial
	/// arena (no Team tab), then any arena, then a non-cutscene scene with an objective, then a
	/// fallback list.
	/// </summary>
	private Screen[] getScreens()
	{
		if(_screens == null)
		{
			if (GameManager.IsTitleScene)
			{
				_screens = new[] { Screen.Saves, Screen.Menu, Screen.Settings, Screen.Credits, Screen.Music };
			}
			else if (GameManager.IsArenaScene && GameState.CurrentMission != null && GameState.CurrentMission.IsTutorial)
			{
				_screens = new[] { Screen.Mission, Screen.Help, Screen.Settings, Screen.Gameplay, Screen.Saves, Screen.Enemies };
			}
			else if (GameManager.IsArenaScene)
			{
				_screens = new[] { Screen.Mission, Screen.Team, Screen.Help, Screen.Settings, Screen.Gameplay, Screen.Saves, Screen.Enemies };
			}
			else if (!GameManager.IsCutscene && GameState.CurrentObjective != null)
			{
				_screens = new[] { Screen.Objective, Screen.Settings, Screen.Gameplay, Screen.Saves, Screen.Enemies };
			}
			else
			{
				_screens = new[] { Screen.Menu, Screen.Settings, Screen.Gameplay, Screen.Saves };
			}
		}

		return _screens;
	}

	/// <summary>
	/// Wraps around the button keys. For example, if the keys are Saves, Menu, Settings, Credits,
	/// Music and Music is open, IndexOf gives 4, index becomes 5, and 5 ≥ 5 resets it to 0, giving
	/// Saves. If open has no button (None), IndexOf gives -1 and the result is the first key.
	/// </summary>
	private Screen nextScreen
	{
		get
		{
			Screen[] screens = buttons.Keys.ToArray();
			int index = System.Array.IndexOf(screens, open);
			index++;
			if(index >= screens.Length)
			{
				index = 0;
			}

			Debug.LogFormat("nextScreen {0}", index);

			return screens[index];
		}
	}

	/// <summary>
	/// Mirror of nextScreen. From the first key, index becomes -1 and wraps to the last. If open
	/// has no button, -1 becomes -2, which also wraps to the last key.
	/// </summary>
	private Screen previousScreen
	{
		get
		{
			Screen[] screens = buttons.Keys.ToArray();
			int index = System.Array.IndexOf(screens, open);
			index--;
			if (index < 0)
			{
				index = screens.Length - 1;
			}

			Debug.LogFormat("previousScreen {0}", index);

			return screens[index];
		}
	}

	/// <summary>
	/// The lambda captures screen, so each button always requests its own tab.
	/// </summary>
	private void clickAndLoadScreen(ButtonUI button, Screen screen)
	{
		button.OnClick = () =>
		{
			instance.Raise(new ShowScreenEvent<Screen> {Screen = screen});
		};
	}

	private void onClickClose()
	{
		instance.Raise(new HideMenuEvent());
	}
}
