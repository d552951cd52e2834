/*
 * Clicking raises a show event that names no character.
 */
using GameEvents;
using UnityEngine;

public class CharacterCloseButon : ButtonUI {
	protected override void onClick () {
		Events.instance.Raise(new ShowCharacterEvent());
	}
}
