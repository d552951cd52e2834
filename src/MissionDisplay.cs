/*
 * Fills a mission card from a Mission: facility icon, fuel cost, names, description, current area
 * name, state badges and icon. SetNode passes on only Mission nodes. Faction and difficulty are
 * drawn by their own objects through a SetDisplayItem message, and each target is skipped when
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Debug = UnityEngine.Debug;

public class MissionDisplay : MonoBehaviour {
	#region inspector
	[SerializeField]
	private GameObject fuelContainer;
	[SerializeField]
	private TextMeshProUGUI fuelDisplay;
	[SerializeField]
	private Image facilityIcon;
	[SerializeField]
	private Image background;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private TextMeshProUGUI missionCodeName;
	[SerializeField]
	private TextMeshProUGUI scenarioName;
	[SerializeField]
	private TextMeshProUGUI scenarioDesc;
	[SerializeField]
	private TextMeshProUGUI maparea;
	[SerializeField]
	private GameObject difficulty;
	[SerializeField]
	private GameObject faction;
	[SerializeField]
	private GameObject completed;
	[SerializeField]
	private GameObject failed;
	[SerializeField]
	private GameObject objective;
	[SerializeField]
	private GameObject merchant;
	[SerializeField]
	private GameObject boss;
	#endregion

	Mission mission;

	public void SetNode( IScreenNode node ) {
		if(node is Mission) {
			SetMission((Mission)node);
		}
	}

	public void SetMission( Mission mission ) {

		this.mission = mission;

		if(facilityIcon) {
			facilityIcon.gameObject.SetActive(mission.Facility.FacilityIcon != null);//false if there is no facilityicon asset
			facilityIcon.sprite = mission.Facility.FacilityIcon;
		}

		// Without a current map area the fuel and area texts keep their previous values. When the
		// required fuel is 0 the container is hidden, but its text is still set to 0.
		if(fuelContainer && fuelDisplay && GameState.CurrentMapArea != null) {
			int fuelRequired = GameState.CurrentMapArea.GetFuelRequired(mission);
			fuelContainer.SetActive(fuelRequired > 0);
			fuelDisplay.text = fuelRequired.ToString();
		}

		if(missionCodeName) {
			missionCodeName.text = mission.CodeName;
		}

		if(scenarioName) {
			scenarioName.text = mission.ScenarioName;
		}

		if(scenarioDesc) {
			scenarioDesc.text = mission.ScenarioDesc;
		}

		if(faction) {
			faction.SendMessage("SetDisplayItem", mission.FactionAsset);
		}

		if(maparea && GameState.CurrentMapArea != null) {
			maparea.text = GameState.CurrentMapArea.NameDisplay;
		}

		if(difficulty) {
			difficulty.SendMessage("SetDisplayItem", mission.DifficultyAsset);
		}

		if(completed) {
			// The completed and failed badges exclude each other: a completed mission shows
			// exactly one of them, and a mission that is not completed shows neither.
			completed.SetActive(mission.Completed && !mission.Failed);
		}

		if(failed) {
			failed.SetActive(mission.Completed && mission.Failed);
		}

		if(objective) {
			// Hidden both when the mission has no objective and when its objective is inactive.
			objective.SetActive( mission.Objective != null && mission.Objective.Active );
		}

		if(merchant) {
			merchant.SetActive( mission.IsMerchant );
		}

		if(boss) {
			boss.SetActive( mission.IsBoss && mission.Objective == null );//don't both showing 'boss' if the mission is an objective
		}

		if(icon) {
			icon.sprite = mission.IconDisplay;
		}
	}
}
