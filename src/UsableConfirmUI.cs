/*
 * Confirms the use of an item or skill and collects its target before raising the use or attack
 * event. SetUsableItem stores the usable and decides whether a team member must be picked from the
 * target grid. If one must, it fills the grid with living or dead team members by the item's
 * effect. The target can come from a character pick, which passes a range check, or from an area
 * location, which passes a hit-chance check. Each path calls setButtonState, which enables the
 * button and sets its label. onClick then fires an area attack, reopens target picking, or raises
 * ChooseUseItemEvent with the current player as the default target. OnDisable clears the usable,
 * target and location, so each opening starts fresh.
 */
using UnityEngine;
using TMPro;
using System.Linq;

public class UsableConfirmUI : ActionConfirmUI
{
	[SerializeField]
	private GameObject statsGrid;
	[SerializeField]
	private GameObject targetGrid;
	[SerializeField]
	private GameObject targetDisplay;

	private IUsable usable;
	private Character target;
	private Vector3 targetLocation;
	private UIPanel panel;

	private bool requiresTarget {
		get {
			// Only usables aimed at one other character need a pick from the grid. Self,
			// all-target and location-based ones do not.
			return usable != null && !usable.Self && !usable.All && !usable.RequireLocation;
		}
	}

	private bool isTargetSet {
		get {
			// Vector3.zero serves as "no location", so a location exactly at the world origin
			// counts as unset.
			return target != null || targetLocation != Vector3.zero;
		}
	}

	protected override void Awake() {
		base.Awake ();

		panel = UIUtils.GetOrAddComponent<UIPanel> (targetGrid);
	}

	void Start() {
		if (targetDisplay) {
			targetDisplay.SetActive (false);
		}
	}
	
	protected override void Update() {
		// The base per-frame handling runs only when no grid pick is pending and the button is
		// usable.
		if (gameObject.activeSelf && !requiresTarget && button.Interactable) {
			base.Update ();
		}
	}

	protected override void OnEnable () {
		GameEvents.Events.instance.AddListener<GameEvents.SelectItemTargetEvent> (onSelectTarget);
		GameEvents.Events.instance.AddListener<GameEvents.AreaAttackDisplayEvent> (onAreaAttackDisplay);
		GameEvents.Events.instance.AddListener<GameEvents.ToggleAreaAttackEvent> (onToggleAreaAttack);
		GameEvents.Events.instance.AddListener<GameEvents.PreviewItemTargetEvent> (onPreviewTarget);

		// Cancelling the target panel raises ToggleWeaponEvent.
		panel.OnCancelEvent += Panel_OnCancelEvent;

		base.OnEnable ();
	}

	protected override void OnDisable () {
		usable = null;
		target = null;
		targetLocation = Vector3.zero;
		targetGrid.SetActive (false);

		GameEvents.Events.instance.RemoveListener<GameEvents.SelectItemTargetEvent> (onSelectTarget);
		GameEvents.Events.instance.RemoveListener<GameEvents.AreaAttackDisplayEvent> (onAreaAttackDisplay);
		GameEvents.Events.instance.RemoveListener<GameEvents.ToggleAreaAttackEvent> (onToggleAreaAttack);
		GameEvents.Events.instance.RemoveListener<GameEvents.PreviewItemTargetEvent> (onPreviewTarget);

		panel.OnCancelEvent -= Panel_OnCancelEvent;

		base.OnDisable ();

		// Done after the base teardown, so the panel leaves the input stack even if it was never
		// added.
		InputConsolidated.RemovePanel (panel);
	}

	public void SetTarget(IEntity target) {
		// Only the entity's position is stored, and the character target is left as it was.
		targetLocation = target.Object.transform.position;

		if (targetDisplay) {
			targetDisplay.SetActive (true);
			targetDisplay.SendMessage ("SetEntity", target);
		}

		setButtonState (true);
	}

	private void Panel_OnCancelEvent (UIPanel obj)
	{
		GameEvents.Events.instance.Raise (new GameEvents.ToggleWeaponEvent ());
	}

	public void SetTarget(Vector3 location) {
		target = null;
		targetLocation = location;

		if (targetDisplay && targetDisplay.activeInHierarchy) {
			targetDisplay.SetActive (true);
			targetDisplay.SendMessage ("SetLocation", location);
		}

		// The button is enabled only if the current player has a hit chance above zero at that
		// location.
		var hitChance = new HitChance { Attacker = ArenaManager.CurrentPlayer, DefendLocation = targetLocation };

		setButtonState (hitChance.ChanceToHit > 0);
	}

	public void SetUsableItem(IUsable usable) {
		this.usable = usable;
		var stats = usable as IStats;
		targetGrid.SetActive (requiresTarget);

		if (requiresTarget) {
			var targets = GameState.Team;

			// Items that restore health target only living members. Revive items target only dead
			// ones. Any other item offers the whole team.
			if (stats.GetStatValue (PlayerStat.Type.Health) > 0) {
				targets = targets.Where (c => !c.Dead).ToList ();
			} else if (stats.HasSpecial (UsableSpecial.Revive) || stats.HasSpecial(UsableSpecial.Revive1) || stats.HasSpecial(UsableSpecial.Revive33)) {
				targets = targets.Where (c => c.Dead).ToList ();
			}

			targetGrid.SendMessage ("SetCharacters", targets);

			// The panel is pushed onto input handling only when there is at least one member to
			// choose.
			if(targets.Count > 0)
				InputConsolidated.AddPanel (panel);
		}

		// A usable that needs a pick starts disabled until a target passes selectTarget.
		setButtonState (!requiresTarget);
		statsGrid.SendMessage ("SetUsableItem", usable);
	}

	private void setButtonState(bool enabled) {
		if (usable != null && button && buttonLabel) {
			// Also blocked when the current player can only move or cannot use this usable.
			button.Interactable = enabled && !ArenaManager.CurrentPlayer.CanMoveOnly&& ArenaManager.CurrentPlayer.CanUseItem (usable);

			// The label asks for a target while the grid is open and no character is chosen.
			if ((requiresTarget || usable.RequireLocation) && (targetGrid.activeSelf && target == null)) {
				buttonLabel.text = "Choose Target";
			} else {
				buttonLabel.text = "Use";
			}
		}

		showDefaultAction ();
	}
	
	private void onAreaAttackDisplay(GameEvents.AreaAttackDisplayEvent e) {
		SetTarget (e.Location);
	}

	private void onToggleAreaAttack(GameEvents.ToggleAreaAttackEvent e) {
		if (e.Equipment == null) {
			// Clearing the area weapon also clears the stored location, so isTargetSet falls back
			// to the character target.
			targetLocation = Vector3.zero;
		}
	}

	private void onPreviewTarget(GameEvents.PreviewItemTargetEvent e) {
		selectTarget (e.Target);
	}

	private void onSelectTarget(GameEvents.SelectItemTargetEvent e) {
		// With a controller, selecting the same target a second time confirms the use.
		if (target != null && target == e.Target && InputConsolidated.IsControllerInUse) {
			onClick ();
		} else {
			selectTarget (e.Target);
		}
	}

	private void selectTarget(Character character) {
		GameEvents.Events.instance.Raise (new GameEvents.FocusOnEvent { Location = character.Position });

		// The distance must be strictly below the Range stat. For example, with a range of 5, a
		// target 5 units away is refused with an "Out of Range" alert.
		if (Vector3.Distance (character.Position, ArenaManager.CurrentPlayer.Position) < usable.GetStatValue (PlayerStat.Type.Range)) {
			target = character;

			setButtonState (true);
		} else {
			target = null;

			setButtonState (false);

			GameEvents.Events.instance.Raise (new GameEvents.ShowMessageEvent {
				Receiver = character,
				Message = "Out of Range",
				MessageType = GameEvents.ShowMessageEvent.Type.Alert
			});
		}
	}

	protected override void onClick() {
		// Area weapons with a set target fire at the stored location and ignore any character
		// target.
		if (usable != null && isTargetSet && usable is IWeapon && ((IWeapon)usable).WeaponType == WeaponType.Area) {
			InputConsolidated.RemovePanel (panel);
			GameEvents.Events.instance.Raise (new GameEvents.ChooseAttackEvent { Attacker = ArenaManager.CurrentPlayer, TargetLocation = targetLocation });
		} else if(usable != null && requiresTarget && !isTargetSet) {
			targetGrid.SetActive (true);
			setButtonState (true);

			if (targetGrid.transform.childCount > 0) {
				InputConsolidated.AddPanel (panel);
			}
		} else if (usable != null && usable.CanUse ()) {
			if (target == null) {
				// Usables that need no pick are applied to the current player.
				target = ArenaManager.CurrentPlayer;
			}

			InputConsolidated.RemovePanel (panel);

			GameEvents.Events.instance.Raise (new GameEvents.ChooseUseItemEvent {
				Character = ArenaManager.CurrentPlayer,
				Item = usable,
				Target = target
			});

			// Cleared after raising the event, so the next use needs a new pick.
			target = null;
		}
	}
}
