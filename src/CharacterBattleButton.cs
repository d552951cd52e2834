/*
 * Drives a battle roster button for one character, tinting it by state and turning clicks into
 * selection or menu events. SetCharacter stores the character and starts a coroutine that waits
 * for end of frame and then colours the button and background dead, ally or enemy. While enabled,
 * the button follows battle events. Selection is cleared on turn start and movement, and Active is
 * cleared when tactical mode completes. Death and revive events for its own character recolour it
 * and toggle Disabled. Selection is shared through SelectEvent: a click raises it, and every
 * button then selects itself only if it holds the chosen character.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterBattleButton : ButtonUI, ICharacter
{
	[SerializeField]
	private bool colorAll = true;
	[SerializeField]
	private MaskableGraphic background;
	/// <summary>
	/// When true, SelectEvent never changes this button's Selected state.
	/// </summary>
	[SerializeField]
	private bool doNotSelect;

	private Color originalBGColor;

	private Character character;
	
	private bool _active;
	private bool _disabled;

	public bool Active {
		get {
			return _active;
		}

		set {
			_active = value;

			// Active and Selected move together, so setting Active false also deselects the
			// button.
			Selected = value;
		}
	}

    public bool Disabled {
        get {
            return _disabled;
        }

        // Disabling clears Active and makes the button non-interactable; enabling makes it
        // interactable again and leaves it unselected.
        set {
			Active = false;
			Interactable = !value;

			_disabled = value;
		}
    }

	protected override void Awake() {
		if(background) {
			originalBGColor = background.color;
		}

		base.Awake ();
	}

	protected override void OnEnable() {
		GameEvents.Events.instance.AddListener<GameEvents.DeathEvent> (onDeath);
		GameEvents.Events.instance.AddListener<GameEvents.ReviveEvent> (onRevive);
		GameEvents.Events.instance.AddListener<GameEvents.SelectEvent> (onSelect);
		GameEvents.Events.instance.AddListener<GameEvents.MoveToEvent> (onMoveTo);
		GameEvents.Events.instance.AddListener<GameEvents.EndMoveEvent> (onEndMove);
		GameEvents.Events.instance.AddListener<GameEvents.StartTurnEvent> (onStartTurn);
		GameEvents.Events.instance.AddListener<GameEvents.TacticalCompletedEvent> (onTacticalCompleted);

		base.OnEnable ();

		// Clears a disabled state if the character is alive again by the time the button is
		// re-enabled.
		if (character != null && Disabled && !character.Dead) {
			Disabled = false;
		}

		// Coroutines cannot start on an inactive object, so the colour is refreshed only when the
		// button is active.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (setColor ());
		}
	}
	
	protected override void OnDisable () {
		GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent> (onDeath);
		GameEvents.Events.instance.RemoveListener<GameEvents.ReviveEvent> (onRevive);
		GameEvents.Events.instance.RemoveListener<GameEvents.SelectEvent> (onSelect);
		GameEvents.Events.instance.RemoveListener<GameEvents.MoveToEvent> (onMoveTo);
		GameEvents.Events.instance.RemoveListener<GameEvents.EndMoveEvent> (onEndMove);
		GameEvents.Events.instance.RemoveListener<GameEvents.StartTurnEvent> (onStartTurn);
		GameEvents.Events.instance.RemoveListener<GameEvents.TacticalCompletedEvent> (onTacticalCompleted);

		base.OnDisable ();
	}

	void Start()
	{

	}

	protected override void onClick () {
		if (BattleManager.IsAllyTurn ("Player")) {
			// A second press on the already selected character, or on the current attacker, opens
			// the Team menu for player characters or the Enemies menu for others.
			if (Selected || BattleManager.CurrentAttacker == character) {
				GameEvents.Events.instance.Raise (new GameEvents.ShowMenuEvent {
					Screen = character.IsPlayerCharacter ? MainMenu.Screen.Team : MainMenu.Screen.Enemies,
					Character = character
				});
			} else {
				GameEvents.Events.instance.Raise (new GameEvents.SelectEvent {
					Selected = character
                });
			}
		}
	}

	public void SetCharacter(Character character) {
		this.character = character;

		base.StartCoroutine (setColor ());
	}

	private IEnumerator setColor() {
		Selected = false;

		// Colouring is deferred to the end of the frame, and the object and character are checked
		// again afterwards.
		yield return new WaitForEndOfFrame();

		if (gameObject.activeInHierarchy && character != null) {
			if (character.Dead) {
				if (colorAll) {
					DefaultColor = GameColors.deadColor;
				}

                if(background) {
					// The background keeps its own alpha and takes only the hue of the state
					// colour.
					background.color = Utils.GetColorTransparent(GameColors.deadColor, background.color.a);
				}
            } else if(CharacterUtils.IsAlly(character)) {
                if (colorAll) {
                    DefaultColor = GameColors.BlueBright;
                }
                
                if(background) {
                    background.color = Utils.GetColorTransparent(GameColors.BlueBright, background.color.a);
                }
            } else {
                if (colorAll) {
                    DefaultColor = GameColors.BrightRed;
                }
                
                if(background) {
                    background.color = Utils.GetColorTransparent(GameColors.BrightRed, background.color.a);
                }
            }
		}
	}

	private void onStartTurn(GameEvents.StartTurnEvent e) {
		Selected = false;
	}

	private void onTacticalCompleted(GameEvents.TacticalCompletedEvent e) {
		Active = false;
	}

	private void onMoveTo(GameEvents.MoveToEvent e) {
		Selected = false;
	}

	private void onEndMove(GameEvents.EndMoveEvent e) {
		Selected = false;
	}

	private void onDeath (GameEvents.DeathEvent e) {
		if (character == e.Character) {
			if(gameObject.activeInHierarchy) {
				StartCoroutine(setColor());
			}

			// Runs after the recolour starts, and Disabled also clears Active and makes the button
			// non-interactable.
			Disabled = true;
		}
	}

	private void onRevive (GameEvents.ReviveEvent e) {
		if (character == e.Character) {
			if(gameObject.activeInHierarchy) {
				StartCoroutine(setColor());
			}

			Disabled = false;
		}
	}

	private void onSelect(GameEvents.SelectEvent e) {
		if (!doNotSelect) {
			// A button whose character was not chosen is deselected, so at most the matching
			// buttons stay selected.
			Selected = e.Selected == character;
		}
	}
}
