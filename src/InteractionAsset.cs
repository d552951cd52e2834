/*
 * Describes one interaction for display and decides whether it is available and what it triggers.
 * MoveType maps some kinds to a move. ExecuteAction raises the matching choice event for the
 * current arena player. IsInteractable checks the given character, or the current player when none
 * is given.
 */
using GameEvents;
using System;
using UnityEngine;

public class InteractionAsset : ScriptableObject, IDisplay {
	public string Name;
	public string Help;
	public string Description;
	public string ButtonText;
	public Sprite Icon;
	public Interaction Type;
	public GameAction HotKey;

	public string NameDisplay {
		get {
			return Name;
		}
	}

	public string DescriptionDisplay {
		get {
			return Description;
		}
	}

	public string HelpDisplay {
		get {
			return Help;
		}
	}

	public Sprite IconDisplay { get { return Icon; }}
	/// <summary>
	/// The large icon and the color reuse the single icon and plain white.
	/// </summary>
	public Sprite IconLargeDisplay { get { return IconDisplay; }}
	public Color ColorDisplay { get { return Color.white; }}

	public MoveType MoveType { 
		get {
			switch(Type) {
				case Interaction.Reload:
					return MoveType.Reload;
				case Interaction.Defend:
					return MoveType.Defend;
				case Interaction.Overwatch:
					return MoveType.Overwatch;
				// End turn and defer carry no move, like every unlisted kind.
				case Interaction.EndTurn:
					return MoveType.None;
				case Interaction.Defer:
					return MoveType.None;
				case Interaction.PutOut:
					return MoveType.PutOutFire;
			}

			return MoveType.None;
		}
	}

	/// <summary>
	/// Kinds without a case here raise no event.
	/// </summary>
	public void ExecuteAction() {
		switch(Type) {
			case Interaction.Reload:
				Events.instance.Raise(new ChooseReloadEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
			case Interaction.Defend:
				Events.instance.Raise(new ChooseDefendEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
			case Interaction.Overwatch:
				Events.instance.Raise(new ChooseOverwatchEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
			case Interaction.EndTurn:
				Events.instance.Raise(new ChooseEndTurnEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
			case Interaction.Defer:
				Events.instance.Raise(new DeferTurnEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
			case Interaction.PutOut:
				Events.instance.Raise(new ChoosePutOutFireEvent(){ Character = ArenaManager.CurrentPlayer });
				break;
		}
	}

	public bool IsInteractable(Character character) {
		// These kinds are available whatever the character, even when there is no player.
		if(Type == Interaction.Destroy || Type == Interaction.Path || Type == Interaction.Critical || Type == Interaction.PathReset || Type == Interaction.Auto || Type == Interaction.Attack || Type == Interaction.Loot || Type == Interaction.Menu || Type == Interaction.Help || Type == Interaction.Settings || Type == Interaction.BugReport) {
			return true;
		}

		if(character == null) {
			character = ArenaManager.CurrentPlayer;
		}

		// With no character and no current player nothing is interactable.
		if(character == null) {
			return false;
		}

		// Most remaining kinds need the character to be under player control. Put-out needs only a
		// burning, unrestricted character.
		switch(Type) {
			case Interaction.Reload:
				return character.CanReload && CharacterUtils.IsPlayerControlled(character);
			case Interaction.AreaToggle:
				// Area toggling needs a weapon with area effect that is not a usable item, and the
				// ability to attack.
				return CharacterUtils.IsPlayerControlled(character) && character.Weapon != null && character.WeaponType != EquipmentType.Usable && character.Weapon.AreaEffect && character.CanAttack;
			case Interaction.Defend:
				return CharacterUtils.IsPlayerControlled(character) && !character.IsRestricted;
			case Interaction.Overwatch:
				return CharacterUtils.IsPlayerControlled(character) && character.CanAttack && !character.IsRestricted;
			case Interaction.EndTurn:
				return CharacterUtils.IsPlayerControlled(character);
			case Interaction.Defer:
				// Deferring is allowed only before any move is spent, such as MovesLeft 2 of Moves
				// 2, and only while BattleManager allows it.
				return CharacterUtils.IsPlayerControlled(character) && character.MovesLeft == character.Moves && BattleManager.CanDefer;
			case Interaction.PutOut:
				return character.HasStatusEffect(CharacterStatus.Effect.Burning) && !character.IsRestricted;
			// Any kind without a case is unavailable.
			default:
				return false;
		}
	}
}
