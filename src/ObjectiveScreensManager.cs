/*
 * Drives the objective screens (chooser, loadout and tutorial loadout) on top of the ScreenManager
 * base. A show-screen event refreshes the objective list and stores the chosen objective.
 * showScreen then hides every screen and shows the new one, directly when the map is already at
 * zone view or otherwise after a map transition whose completion callback does the showing. Once a
 * screen is open, startupScreen passes it the stored objective list or single objective by
 * message. Where no objective was given, the objective field falls back to the first objective in
 * game state.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ObjectiveScreensManager : ScreenManager<ObjectiveScreensManager.Screen>
{
	private List<Objective> objectives;
	private Objective objective;

	public enum Screen
	{
		None,
		Chooser,
		Loadout,
		LoadoutTutorial
	}

	public void Startup()
	{
		showScreen(getStartScreen());
	}

	protected override void OnEnable()
	{
		GameEvents.Events.instance.AddListener<GameEvents.LaunchObjectiveEvent>(onLaunchObjective);
		GameEvents.Events.instance.AddListener<GameEvents.SelectPanelEvent>(onSelectPanel);

		base.OnEnable();
	}

	protected override void OnDisable()
	{
		GameEvents.Events.instance.RemoveListener<GameEvents.LaunchObjectiveEvent>(onLaunchObjective);
		GameEvents.Events.instance.RemoveListener<GameEvents.SelectPanelEvent>(onSelectPanel);

		base.OnDisable();
	}

	private void onSelectPanel(GameEvents.SelectPanelEvent e)
	{
		// Reacts only when the selected panel is this manager's own GameObject. It raises a
		// ShowScreenEvent with no Objective, so on that path the loadout screens fall back to the
		// first objective.
		if (e.Panel != null && e.Panel.gameObject == gameObject)
		{
			GameEvents.Events.instance.Raise(new GameEvents.ShowScreenEvent<Screen>
			{
				Screen = getStartScreen()
			});
		}
	}

	private void onLaunchObjective(GameEvents.LaunchObjectiveEvent e)
	{
	}

	protected override void onShowScreen(GameEvents.ShowScreenEvent<Screen> e)
	{
		// AddObjectives runs only when a GameState instance exists, but GameState.Objectives is
		// read in either case.
		if (GameState.instance != null)
		{
			GameState.instance.SaveData.WorldMap.AddObjectives();
		}

		objectives = GameState.Objectives;
		// May be null, which showScreen and startupScreen then replace with the first objective.
		objective = e.Objective;

		base.onShowScreen(e);
	}
	
	protected override void showScreen(Screen screen)
	{
		// Hiding happens before any transition, so no old screen stays visible while the map
		// moves.
		hideAllScreens();
		
		// Defers the real base show so it can run at once or be handed to the transition as
		// OnComplete.
		TweenCallback trans = () => { showScreen_(screen); };
		switch (screen)
		{
			case Screen.Chooser:
				if (MapTransition.View == MapTransition.ViewLevel.Zone)
				{
					trans();
					return;
				}
				// The chooser transition sets no Zone.
				GameEvents.Events.instance.Raise(new GameEvents.TransitionMapEvent
				{
					OnComplete = trans
				});
				return;
			case Screen.Loadout:
			case Screen.LoadoutTutorial:
				if (objective == null)
				{
					// First throws when the objective list is empty.
					objective = GameState.Objectives.First();
				}
				
				if (MapTransition.View == MapTransition.ViewLevel.Zone)
				{
					trans();
					return;
				}
				// The loadout transition moves the map to the chosen objective's zone.
				GameEvents.Events.instance.Raise(new GameEvents.TransitionMapEvent
				{
					Zone = objective.Zone,
					OnComplete = trans
				});
				return;
			default:
				return;
		}
	}
	
	protected override Screen getStartScreen()
	{
		// For example, DoTutorial false with Missions 0 still gives LoadoutTutorial.
		if (GameState.instance.SaveData.DoTutorial || GameState.instance.SaveData.Inventory.Stats.Missions == 0)
		{
			return Screen.LoadoutTutorial;
		}
		return Screen.Chooser;
	}
	
	protected override void startupScreen(Screen screen)
	{
		// A screen that is not active in the hierarchy gets no objective data.
		if (!openScreen.activeInHierarchy)
		{
			return;
		}
		
		switch (screen)
		{
			case Screen.Chooser:
				// The stored list is refilled from game state only when it is null or empty.
				if (objectives == null || objectives.Count == 0)
				{
					objectives = GameState.Objectives;
				}

				// SendMessage with default options requires a SetObjectives receiver on the screen
				// object.
				openScreen.SendMessage("SetObjectives", objectives);
				return;
			case Screen.Loadout:
			case Screen.LoadoutTutorial:				
				if (objective == null)
				{
					objective = GameState.Objectives.First();
				}
				
				openScreen.SendMessage("SetObjective", objective);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Gives the deferred callback a route to base.showScreen, so it skips this class's
	/// hide-and-transition override instead of re-entering it.
	/// </summary>
	private void showScreen_(Screen screen) { base.showScreen(screen); }
}
