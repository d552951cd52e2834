/*
 * Fills a grid with one button per usable of the player-controlled character whose move is
 * starting. Each entry gets the usable through a SetUsableItem message. The grid is cleared when a
 * move becomes ready, when a non-player character starts moving, or when the HUD is hidden. When
 * the HUD is shown during a player-controlled turn, the grid is rebuilt from the stored character.
 */
using UnityEngine;

public class UsableInteractionGrid : ItemGrid
{
	[SerializeField]
	private GameObject usableItemButtonPrefab;
	[SerializeField]
	private GameObject usableSkillButtonPrefab;

	private Character character;

	protected override void Awake() {
		base.Awake ();
	}

	void OnEnable () {
		GameEvents.Events.instance.AddListener<GameEvents.StartMoveEvent> (onStartMove);
		GameEvents.Events.instance.AddListener<GameEvents.MoveReadyEvent> (onMoveReady);
		GameEvents.Events.instance.AddListener<GameEvents.HideHUDEvent>(onHideHud);
	}

	void OnDisable () {
		GameEvents.Events.instance.RemoveListener<GameEvents.StartMoveEvent> (onStartMove);
		GameEvents.Events.instance.RemoveListener<GameEvents.MoveReadyEvent> (onMoveReady);
		GameEvents.Events.instance.RemoveListener<GameEvents.HideHUDEvent>(onHideHud);
	}

	private void onHideHud(GameEvents.HideHUDEvent e) {
		if(e.Visible && BattleManager.IsPlayerControlledTurn("Player")) {
            // Reuses the last character given to SetCharacter, which may be null and then leaves
            // the grid empty.
            SetCharacter (character);
		} else {
			clearGrid ();
		}
	}

	private void onStartMove(GameEvents.StartMoveEvent e) {
		if(CharacterUtils.IsPlayerControlled(e.Character)) {
			SetCharacter (e.Character);
		} else {
			clearGrid ();
		}
	}

	private void onMoveReady(GameEvents.MoveReadyEvent e) {
		clearGrid ();
	}

	public void SetCharacter(Character character) {
		this.character = character;

		clearGrid ();

		if (character != null) {
			foreach (var item in character.Usables) {
				// Before each entry is added, the prefab is switched, so skills get the skill
				// button and every other usable gets the item button.
				if (item is UsableSkill) {
					swapPrefab (usableSkillButtonPrefab);
				} else {
					swapPrefab (usableItemButtonPrefab);
				}

				addToGrid ().SendMessage ("SetUsableItem", item);
			}
		}
	}

	private void swapPrefab(GameObject prefab) {
		gridItemPrefab = prefab;
	}
}
