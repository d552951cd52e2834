/*
 * Shows or hides the alert-level HUD element and pushes the battle's current alert asset into its
 * display. It listens for HUD visibility and alert-level change events while enabled. A level
 * change that differs from the stored one, or the HUD being shown again, sends the asset to the
 * display. The display is updated only while it is active in the hierarchy and an asset exists.
 */
using UnityEngine;

public class AlertLevelUI : MonoBehaviour
{
	[SerializeField]
	private GameObject element;
	[SerializeField]
	private GameObject alertDisplayUI;

	private AlertLevel _currentAlertLevel;
	private AlertLevel currentAlertLevel {
		get {
			return _currentAlertLevel;
		}
		set {
			// The display refresh reads BattleManager.AlertAsset, not the stored level, so it runs
			// before the new value is stored.
			if (value != _currentAlertLevel) {
				updateAlertLevel ();

				_currentAlertLevel = value;
			}
		}
	}

	void OnEnable () {
		GameEvents.Events.instance.AddListener<GameEvents.HideHUDEvent> (onHideHud);
		GameEvents.Events.instance.AddListener<GameEvents.AlertLevelChangedEvent> (onAlertLevelChanged);

		// Runs after subscribing, so a change raised from here on is also caught by the listener.
		currentAlertLevel = AlertLevelManager.currentLevel;
	}

	void OnDisable () {
		GameEvents.Events.instance.RemoveListener<GameEvents.HideHUDEvent> (onHideHud);
		GameEvents.Events.instance.RemoveListener<GameEvents.AlertLevelChangedEvent> (onAlertLevelChanged);
	}

	void Start ()
	{
		
	}

	private void onAlertLevelChanged(GameEvents.AlertLevelChangedEvent e) {
		currentAlertLevel = e.AlertLevel;
	}

	private void onHideHud(GameEvents.HideHUDEvent e) {
		if (element) {
			element.SetActive (e.Visible);

			if (e.Visible) {
				updateAlertLevel ();
			}
		}
	}

	private void updateAlertLevel() {
		if (alertDisplayUI && alertDisplayUI.activeInHierarchy && BattleManager.AlertAsset != null) {
			alertDisplayUI.SendMessage ("SetDisplayItem", BattleManager.AlertAsset);
		}
	}
}
