/*
 * Chooses and shows the top-level panel screens, picking the start screen from the retry flag, the
 * current mission, the current objective and the save data. Merchant show and hide events switch
 * to the merchant screen and back to the start screen. The database button toggles between the
 * equipment screen and the start screen. The same button is disabled on the mission loadout screen
 * and while an encounter is shown. When a screen starts, mission data goes to it where needed,
 * input panels are reset to it, and it receives a Startup message.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelScreenManager : ScreenManager<PanelScreenManager.Screen>
{
	[SerializeField] private ButtonUI openDatabaseButton;

	private bool levelUpShown, equipmentShown, recruitsShown, goalShown;

	public enum Screen
	{
		None,
		Objectives,
		Mission,
		LevelUp,
		Merchant,
		LoadoutObjective,
		LoadoutMission,
		Equipment,
		TeamChooser
	}

	protected override void Awake()
	{
		// The cast keeps only the low 32 bits of the tick count, which is enough for a seed.
		UnityEngine.Random.InitState((int) DateTime.UtcNow.Ticks);

		// The button is optional, and every use of it is guarded by Unity's null or destroyed
		// check.
		if (openDatabaseButton)
		{
			openDatabaseButton.OnClick = onClickOpenDB;
		}
		
		base.Awake();
	}

	protected override void OnEnable()
	{
		GameEvents.Events.instance.AddListener<GameEvents.ShowMerchantEvent>(onShowMerchant);
		GameEvents.Events.instance.AddListener<GameEvents.HideMerchantEvent>(onHideMerchant);
		GameEvents.Events.instance.AddListener<GameEvents.ShowEncounterEvent>(onShowEncounter);
		GameEvents.Events.instance.AddListener<GameEvents.HideEncounterEvent>(onHideEncounter);
		
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		GameEvents.Events.instance.RemoveListener<GameEvents.ShowMerchantEvent>(onShowMerchant);
		GameEvents.Events.instance.RemoveListener<GameEvents.HideMerchantEvent>(onHideMerchant);
		GameEvents.Events.instance.RemoveListener<GameEvents.ShowEncounterEvent>(onShowEncounter);
		GameEvents.Events.instance.RemoveListener<GameEvents.HideEncounterEvent>(onHideEncounter);
		
		base.OnDisable();
	}

	private void onClickOpenDB()
	{
		// A second click while Equipment is open goes back to the start screen rather than
		// reopening Equipment.
		if (open != Screen.Equipment)
		{
			showScreen(Screen.Equipment);
			return;
		}
		
		showScreen(getStartScreen());
	}

	private void onShowMerchant(GameEvents.ShowMerchantEvent e) 
	{
		showScreen(Screen.Merchant);
	}

	private void onHideMerchant(GameEvents.HideMerchantEvent e) 
	{
		showScreen(getStartScreen());
	}

	protected override void showScreen(Screen screen)
	{
		base.showScreen(screen);
		
		if (openDatabaseButton)
		{
			// Showing any screen other than LoadoutMission re-enables the button, even one that an
			// encounter had disabled.
			openDatabaseButton.Interactable = screen != Screen.LoadoutMission;
		}
	}

	private void onShowEncounter(GameEvents.ShowEncounterEvent e)
	{
		if (openDatabaseButton)
		{
			openDatabaseButton.Interactable = false;
		}
	}
	
	/// <summary>
	/// The null default lets this run without an event object.
	/// </summary>
	private void onHideEncounter(GameEvents.HideEncounterEvent e = null)
	{
		if (openDatabaseButton)
		{
			openDatabaseButton.Interactable = true;
		}
	}
	
	protected override void startupScreen(Screen screen)
	{
		switch (screen)
		{
			case Screen.Mission:
				Debug.LogFormat("fire ProcessAfterMissionEvent: current mission {0}, tactical completed {1}", GameState.CurrentMission != null, GameState.CurrentMission != null ? GameState.CurrentMission.TacticalCompleted : false);
				// The after-mission step runs only when a mission exists and its tactical part is
				// completed.
				if (GameState.CurrentMission != null && GameState.CurrentMission.TacticalCompleted)
				{
					StartCoroutine(showAfter());
				}
				break;
			case Screen.LoadoutMission:
				openScreen.SendMessage("SetMission", GameState.CurrentMission);
				break;
		}

		// Runs for every screen, after the case-specific setup above.
		InputConsolidated.ResetPanels(openScreen.GetOrAddComponent<UIPanel>());
		// DontRequireReceiver lets screens without a Startup method open without a SendMessage
		// error.
		openScreen.SendMessage("Startup", SendMessageOptions.DontRequireReceiver);
	}

	private IEnumerator showAfter()
	{
		//when returning from encounter, the rewards need to update first
		//so wait 0.1s
		yield return new WaitForSeconds(0.1f);
		
		// CurrentMission is read after the delay, so the event carries whichever mission is
		// current at that moment.
		GameEvents.Events.instance.Raise(new GameEvents.ExecuteAfterMissionEvent
		{
			Mission = GameState.CurrentMission
		});
	}
	
	protected override Screen getStartScreen()
	{
		// The checks run in priority order and the first match wins. A retry with a current
		// mission returns to mission loadout.
		if (GameState.instance.IsRetry && GameState.CurrentMission != null)
		{
			return Screen.LoadoutMission;
		}
		
		// A tactical mission that has an encounter outcome but is not yet completed also returns
		// to its loadout.
		if (GameState.CurrentMission != null && GameState.CurrentMission.EncounterOutcome != null &&
		    GameState.CurrentMission.IsTactical && !GameState.CurrentMission.TacticalCompleted)
		{
			return Screen.LoadoutMission;
		}

		if (GameState.CurrentObjective == null)
		{
			return Screen.Objectives;
		}
		
		// Reached only when an objective is current. A non-empty SendToBase list sends the player
		// to TeamChooser before Mission.
		if (GameState.instance.SaveData.SendToBase != null && GameState.instance.SaveData.SendToBase.Count > 0)
		{
			return Screen.TeamChooser;
		}
		
		return Screen.Mission;
	}
}
