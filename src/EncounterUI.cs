/*
 * Drives the encounter dialog of a mission from game events. A ShowEncounterEvent stores the
 * encounter and mission, opens the panel and fills the grid with the current script's body and one
 * button per option. Clicking an option calls ChooseOption and raises ShowEncounterOutcomeEvent,
 * which this class also handles by replacing the options with the final outcome text and a single
 * confirm button that raises ExecuteEncounterOutcomeEvent. Hide and objective-completed events
 * both end the encounter: the stored encounter and the grid are cleared, the panel is hidden and
 * it is unregistered from input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;

public class EncounterUI : ItemGrid {
	#region inspector
	[SerializeField]
	private TextMeshProUGUI message;

	[SerializeField]
	private GameObject encounterPanel;

	[SerializeField]
	private Image missionIcon;

	[SerializeField]
	private GameObject lockedOptionPrefab;
	#endregion

	private Mission mission;
	private MissionEncounter encounter;
	private UIPanel panel;
	/// <summary>
	/// Lazily evaluated list of every character class name, which getOptionText searches for a name
	/// to highlight; showBodyAndOptions sets it before any option button is built.
	/// </summary>
	private IEnumerable<string> classNames;

	private void OnEnable() {

		GameEvents.Events.instance.AddListener<GameEvents.ShowEncounterEvent>( onShowEncounter );
		GameEvents.Events.instance.AddListener<GameEvents.HideEncounterEvent>( onHideEncounter );
		GameEvents.Events.instance.AddListener<GameEvents.ShowEncounterOutcomeEvent>( onShowEncounterOutcome );
		GameEvents.Events.instance.AddListener<GameEvents.ObjectiveCompletedEvent>( onObjectiveCompleted );

		// Re-registers the input panel when the component is enabled again while an encounter is
		// still open.
		if(encounterPanel && panel && encounter != null && encounterPanel.activeSelf) {
			InputConsolidated.AddPanel(panel);
		}
	}

	private void OnDisable() {
		GameEvents.Events.instance.RemoveListener<GameEvents.ShowEncounterEvent>( onShowEncounter );
		GameEvents.Events.instance.RemoveListener<GameEvents.HideEncounterEvent>( onHideEncounter );
		GameEvents.Events.instance.RemoveListener<GameEvents.ShowEncounterOutcomeEvent>( onShowEncounterOutcome );
		GameEvents.Events.instance.RemoveListener<GameEvents.ObjectiveCompletedEvent>( onObjectiveCompleted );
	}

	protected override void Awake() {

		// panel is not assigned yet at this point, so this call only clears the state and the grid
		// and hides the encounter panel.
		onHideEncounter();

		encounterPanel.SetActive(false);
		panel = GetComponent<UIPanel>();

		base.Awake();
	}

	private void onShowEncounter( GameEvents.ShowEncounterEvent e ) {
		if(encounterPanel && e.CanShow) {

			GameEvents.Events.instance.Raise(new GameEvents.CloseModalEvent() { Modal = gameObject });
			GameEvents.Events.instance.Raise(new GameEvents.ShowCharacterEvent());

			encounterPanel.SetActive(true);
			// Sent before encounter and mission are stored, and it reaches every component on this
			// object that has a SetDisplayItem method.
			gameObject.SendMessage("SetDisplayItem", e.Encounter);

			encounter = e.Encounter;
			mission = e.Mission;

			showBodyAndOptions();

			if(panel) {
				InputConsolidated.AddPanel(panel);
			}
		}
	}

	private void onHideEncounter( GameEvents.HideEncounterEvent e = null ) {

		endEncounter();
	}

	private void onObjectiveCompleted( GameEvents.ObjectiveCompletedEvent e ) {
		endEncounter();
	}

	private void endEncounter() {
		encounter = null;
		clearGrid(false);

		if(panel) {
			InputConsolidated.RemovePanel(panel);
		}

		if(encounterPanel) {
			encounterPanel.SetActive(false);
		}
	}

	private void onShowEncounterOutcome( GameEvents.ShowEncounterOutcomeEvent e ) {
		showOutcome();
	}

	private void showBodyAndOptions() {
		// activeInHierarchy is false if any parent is inactive, and in that case nothing is drawn
		// even though onShowEncounter has just activated the panel.
		if(encounter != null && encounterPanel.activeInHierarchy) {
			classNames = AssetFinder.AllCharacterClasses.Select(c => c.Name);//gather all possible names for highlight

			clearGrid(false);
			message.text = encounter.CurrentScript.Body;
			foreach(MissionEncounter.ScriptOption option in encounter.CurrentScript.Options) {
				Debug.LogFormat("show {0} class {1} locked {2}", option.Text, option.Class, option.Locked);
				setOptionButton(option);
			}
			panel.Select();
		}
	}

	private void setOptionButton( MissionEncounter.ScriptOption option ) {
		setOptionButton(option.ID, getOptionText(option), getOptionPrefab(option.Locked));
	}

	private string getOptionText(MissionEncounter.ScriptOption option) {
		var optiontext = option.Text;
		// The first name in AssetFinder order that appears anywhere in the text is used, even
		// inside a longer word. Replace then wraps every occurrence, so in an unlocked option each
		// match becomes <b><color=#FFEE00>name</color></b>.
		var word = classNames.FirstOrDefault( c => optiontext.Contains(c) );//grab highest priority class name that matches from text
		if(!string.IsNullOrEmpty(word)) {//highlight class name
			optiontext = optiontext.Replace(word, string.Format("<b><color=#{0}>{1}</color></b>", getOptionColor(option.Locked), word));
		}
		return optiontext;
	}

	private string getOptionColor(bool locked) {
		if(locked) return "E3E3E3";//normal grey
		return "FFEE00";//yellow
	}

	private GameObject getOptionPrefab(bool locked) {
		if(locked) return lockedOptionPrefab;
		return gridItemPrefab;
	}

	private void setOptionButton( string id, string text, GameObject prefab ) {
		GameObject item = addToGrid(prefab);
		item.GetComponentInChildren<TextMeshProUGUI>().text = text;
		ButtonUI button = item.GetComponent<ButtonUI>();
		if(button) {
			button.OnClick = () => {
				// encounter is read from the field when the button is clicked, not when the button
				// is built.
				encounter.ChooseOption(id);
				GameEvents.Events.instance.Raise(new GameEvents.ShowEncounterOutcomeEvent() { Mission = mission, Encounter = encounter });
			};
		}
	}

	private void showOutcome() {
		if(encounter != null && encounterPanel.activeInHierarchy) {
			clearGrid(false);
			message.text = encounter.FinalScriptOutcome.Text;
			GameObject item = addToGrid();
			item.GetComponentInChildren<TextMeshProUGUI>().text = mission.ConfirmEncounterButtonText;
			ButtonUI button = item.GetComponent<ButtonUI>();
			if(button) {
				button.OnClick = () => {
					GameEvents.Events.instance.Raise(new GameEvents.ExecuteEncounterOutcomeEvent() { Mission = mission, Encounter = encounter });
				};
			}
			panel.Select();
		}
	}
}
