/*
 * Clicking raises a rotate-avatar event for the stored character with the next index. Indices run
 * 1, 2, 3, 0 and restart at 1 after each SetCharacter.
 */
using GameEvents;
using UnityEngine;

public class CharacterAvatarRotateButton : ButtonUI, ICharacter {
	Character character;
	int avatarIndex;

	protected override void onClick () {
		Events.instance.Raise(new RotateAvatarEvent(){ Character = character, Index = getIndex() });
	}

	public void SetCharacter(Character details) {
		avatarIndex = 0;
		character = details;
	}

	int getIndex() {
		avatarIndex ++;
		if(avatarIndex >= 4) {
			avatarIndex = 0;
		}

		return avatarIndex;
	}
}
