/*
 * Shows a map area's name, type name and type icon, plus a marker when it is the current map area.
 * The area arrives through SetDisplayItem, SetNode or SetObjective, and each of them passes it on
 * only when the argument holds a map area. The stored area is applied again on map transitions and
 * area completions, so the marker follows GameState.CurrentMapArea.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Debug = UnityEngine.Debug;

public class MapAreaDisplay : MonoBehaviour {
	#region inspector
	[SerializeField]
	private TextMeshProUGUI areaName;
	[SerializeField]
	private TextMeshProUGUI areaType;
	[SerializeField]
	private Image areaIcon;
	[SerializeField]
	private GameObject difficultyDisplay;
	[SerializeField]
	private GameObject currentDisplay;
	#endregion

	MapArea area;

	void OnEnable() {

		GameEvents.Events.instance.AddListener<GameEvents.TransitionMapEvent>( onTransitionMap );
		GameEvents.Events.instance.AddListener<GameEvents.MapAreaCompletedEvent>( onMapAreaCompleted );
	}

	void OnDisable() {

		GameEvents.Events.instance.RemoveListener<GameEvents.TransitionMapEvent>( onTransitionMap );
		GameEvents.Events.instance.RemoveListener<GameEvents.MapAreaCompletedEvent>( onMapAreaCompleted );
	}

	/// <summary>
	/// Both handlers re-apply the stored area so the current-area marker refreshes; until
	/// SetMapArea has run once there is no area and nothing to refresh.
	/// </summary>
	private void onTransitionMap( GameEvents.TransitionMapEvent e ) {

		if(area != null) {
			// SendMessage reaches SetMapArea on every component of this object, not only on this
			// one.
			this.gameObject.SendMessage("SetMapArea", area);
		}
	}

	private void onMapAreaCompleted( GameEvents.MapAreaCompletedEvent e ) {

		if(area != null) {
			this.gameObject.SendMessage("SetMapArea", area);
		}
	}

	public void SetDisplayItem( IDisplay item ) {
		if(item is MapArea) {
			SetMapArea((MapArea)item);
		}
	}

	public void SetNode( IScreenNode node ) {
		if(node is MapArea) {
			SetMapArea((MapArea)node);
		}
	}

	public void SetObjective( Objective objective ) {
		// An objective without a goal area leaves the previous area on display.
		if(objective.GoalMapArea != null) {
			SetMapArea( objective.GoalMapArea );
		}
	}

	/// <summary>
	/// Each target is optional and is skipped when unassigned; the difficulty display is always
	/// hidden here.
	/// </summary>
	public void SetMapArea(MapArea area) {
		this.area = area;

		if(areaName) {
			areaName.text = area.Name;
		}

		if(areaType) {
			areaType.text = area.MapAreaTypeAsset.Name;
		}

		if(areaIcon) {
			areaIcon.sprite = area.MapAreaTypeAsset.Icon;
		}

		if(difficultyDisplay) {
			difficultyDisplay.SetActive(false);
		}

		if(currentDisplay) {
			currentDisplay.SetActive(GameState.CurrentMapArea == area);
		}
	}
}
