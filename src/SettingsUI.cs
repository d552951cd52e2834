/*
 * Binds the settings toggles to Settings and related services. Every serialized field is optional
 * and is skipped when unassigned. In Start, each toggle is first set from the stored value and
 * only then given its listener, so that first assignment writes nothing back. The game-mode row
 * appears only in the scene named "Base". Its label is refreshed on Start and on each
 * SetGameModeEvent received while this component is enabled.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static GameEvents.Events;

public class SettingsUI : MonoBehaviour
{
	[SerializeField] private Toggle pan;
	[SerializeField] private Toggle drag;
	[SerializeField] private Toggle colorBlind;
	[SerializeField] private Toggle stats;
	[SerializeField] private Toggle debugLog;
	[SerializeField] private Toggle inWindow;
	[SerializeField] private Toggle screenshake;
	[SerializeField] private Toggle rumble;
	[SerializeField] private Toggle help;
	[SerializeField] private Toggle snap;
	[SerializeField] private Toggle background;
	[SerializeField] private GameObject gameModeContainer;
	[SerializeField] private ButtonUI gameModeButton;
	[SerializeField] private TextMeshProUGUI rumbleLabel;

	private Button closeButton;

	private void Awake()
	{
		// If this object itself has a Button, clicking it hides the settings panel.
		closeButton = GetComponent<Button>();

		if(closeButton)
		{
			closeButton.onClick.AddListener(() => {
				gameObject.SetActive(false);
			});
		}

		if(gameModeButton)
		{
			gameModeButton.OnClick = onChooseGameMode;
		}
	}

	private void Start()
	{
		if (pan)
		{
			// The pan toggle is always hidden and never bound.
			pan.gameObject.SetActive(false);
		}

		if (drag)
		{
			drag.isOn = Settings.ReverseDrag;
			drag.onValueChanged.AddListener((on) => {
				Settings.ReverseDrag = on;
			});
		}

		if (colorBlind)
		{
			colorBlind.isOn = Settings.ColorBlind;
			colorBlind.onValueChanged.AddListener((on) => {
				Settings.ColorBlind = on;
			});
		}

		if (debugLog)
		{
			debugLog.isOn = Settings.ShowDebugLog;
			debugLog.onValueChanged.AddListener((on) => {
				Settings.ShowDebugLog = on;
			});
		}

		if(stats)
		{
			// On means analytics are disabled, so switching it on opts the player out.
			stats.isOn = GoogleUniversalAnalytics.Instance.analyticsDisabled;
			stats.onValueChanged.AddListener((on) => {
				Analytics.setPlayerPref_disableAnalyticsByUserOptOut(on);
			});
		}

		if(inWindow)
		{
			// Inverted: on means windowed. The change is requested by raising
			// UpdateFullscreenEvent, not by setting Screen.fullScreen here.
			inWindow.isOn = !Screen.fullScreen;
			inWindow.onValueChanged.AddListener((on) => {
				instance.Raise(new UpdateFullscreenEvent { Fullscreen = !on });
			});
		}

		if(background)
		{
			background.isOn = Settings.RunInBackground;
			background.onValueChanged.AddListener((on) => {
				Settings.RunInBackground = on;
			});
		}

		if (screenshake)
		{
			screenshake.isOn = Settings.DoScreenshake;
			screenshake.onValueChanged.AddListener((on) => {
				Settings.DoScreenshake = on;
			});
		}

		if (rumble)
		{
			rumble.isOn = Settings.DoRumble;
			rumble.onValueChanged.AddListener((on) => {
				Settings.DoRumble = on;
			});
		}

		if (snap)
		{
			snap.isOn = Settings.DoReticleSnap;
			snap.onValueChanged.AddListener((on) => {
				Settings.DoReticleSnap = on;
			});
		}

		if (rumbleLabel)
		{
			// Overwrites the label text set in the layout.
			rumbleLabel.text = "Controller Vibration";
		}

		if (help)
		{
			help.isOn = Settings.ShowHelp;
			help.onValueChanged.AddListener((on) => {
				Settings.ShowHelp = on;
			});
		}

		showGameMode();
	}

	private void OnEnable()
	{
		instance.AddListener<SetGameModeEvent>(onSetGameMode);
	}

	private void OnDisable()
	{
		instance.RemoveListener<SetGameModeEvent>(onSetGameMode);
	}

	private void onSetGameMode(SetGameModeEvent e)
	{
		showGameMode(e.GameMode);
	}

	private void onChooseGameMode()
	{
		instance.Raise(new ChooseGameModeEvent());
	}

	/// <summary>
	/// With GameMode.None, the label shows GameState.GameMode instead. The label is updated only
	/// when the container is active in the hierarchy, which also requires its parents to be active.
	/// </summary>
	private void showGameMode(GameMode mode = GameMode.None)
	{
		if (gameModeContainer)
		{
			gameModeContainer.SetActive(GameManager.CurrentSceneName == "Base");
		}

		if (GameManager.CurrentSceneName == "Base" && gameModeContainer && gameModeContainer.activeInHierarchy)
		{
			if(mode == GameMode.None)
			{
				mode = GameState.GameMode;
			}

			if (gameModeButton)
			{
				gameModeButton.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = getGameModeDisplay(mode);
			}
		}
	}

	/// <summary>
	/// Easy shows as "Standard", Normal as "Hard Core", and any other mode as "None".
	/// </summary>
	private string getGameModeDisplay(GameMode mode)
	{
		switch(mode)
		{
			case GameMode.Easy:
				return "Standard";
			case GameMode.Normal:
				return "Hard Core";
		}

		return "None";
	}
}
