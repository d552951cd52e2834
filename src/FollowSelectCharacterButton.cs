/*
 * Marks which character the camera-follow selection points at. A click raises
 * SelectFollowCharacterEvent. Every enabled button of this kind handles it and selects itself only
 * if its own character matches, so the pressed button is selected too.
 */
using UnityEngine;

public class FollowSelectCharacterButton : ButtonUI, ICharacter
{
	private Character character;

	protected override void OnEnable() {
		base.OnEnable ();

		GameEvents.Events.instance.AddListener<GameEvents.SelectFollowCharacterEvent> (onShowCharacter);
	}

	protected override void OnDisable() {
		base.OnDisable ();

		GameEvents.Events.instance.RemoveListener<GameEvents.SelectFollowCharacterEvent>(onShowCharacter);
	}

	private void onShowCharacter(GameEvents.SelectFollowCharacterEvent e) {
		Selected = e.Character == character;
	}

	public void SetCharacter(Character details) {
		character = details;
	}

	protected override void onClick() {
		GameEvents.Events.instance.Raise (new GameEvents.SelectFollowCharacterEvent {
			Character = character
		});
	}
}
