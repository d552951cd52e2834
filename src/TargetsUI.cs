/*
 * Keeps one target card per enemy of the player side. The cards are created hidden when the battle
 * preloads, and the grid shows the ones the current attacker can hit. Each frame during the
 * player's turn, Update compares TargetManager.Targets with what was last shown and rebuilds the
 * cards when they differ. A card is hidden or shown through its CanvasGroup alpha, raycast and
 * interaction flags, and it is never destroyed. Hidden cards are moved to the end of the sibling
 * order, so visible cards come first in the order of the target map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TargetsUI : ItemGrid {
	/// <summary>
	/// Keyed by enemy character and filled only in onPreloadBattleCards.
	/// </summary>
	private Dictionary<Character, CanvasGroup> targetIcons = new Dictionary<Character, CanvasGroup> ();
	[SerializeField]
	private GameObject hotKey;
	[SerializeField]
	private GameObject box;
	/// <summary>
	/// Counts only the cards actually shown, which is the targets with a hit chance above zero that
	/// have a card.
	/// </summary>
	private int targetCount;
	private List<HitChance> shownTargets = new List<HitChance> ();

	protected override void Awake() {
		base.Awake ();

		UIUtils.ClearChildren (parent);
	}

	void OnEnable () {
		GameEvents.Events.instance.AddListener<GameEvents.DisplayTargetsEvent> (onDisplayTargets);
		GameEvents.Events.instance.AddListener<GameEvents.PreloadBattleCards> (onPreloadBattleCards);

		hideTargets ();
	}

	void OnDisable () {
		GameEvents.Events.instance.RemoveListener<GameEvents.DisplayTargetsEvent> (onDisplayTargets);
		GameEvents.Events.instance.RemoveListener<GameEvents.PreloadBattleCards> (onPreloadBattleCards);
	}

	void Update() {
		// Polls only on the player's ally turn and rebuilds when the target count differs from the
		// number of cards last shown, or the targets were worked out anew since.
		if (BattleManager.IsAllyTurn ("Player") && (targetCount != TargetManager.Targets.Count || !TargetManager.Targets.Values.SequenceEqual (shownTargets))) {
			updateTargets ();
		}
	}

	private void onPreloadBattleCards(GameEvents.PreloadBattleCards e) {
		foreach (var enemy in ArenaManager.GetEnemies("Player")) {
			var targetIcon = addToGrid ();
			targetIcons.Add (enemy, UIUtils.GetOrAddComponent<CanvasGroup> (targetIcon));

			hideCard (enemy);
		}
	}

	private void onDisplayTargets(GameEvents.DisplayTargetsEvent e) {
	}

	private void showCard(Character character, bool show = true ) {
		if (targetIcons.ContainsKey (character)) {
			targetIcons[character].alpha = show ? 1 : 0;
			targetIcons[character].blocksRaycasts = show;
			targetIcons[character].interactable = show;
		}
	}

	private void hideCard(Character character) {
		showCard (character, false);
		// Indexes the map directly, so the character must have a card here, unlike showCard, which
		// checks first.
		targetIcons [character].transform.SetAsLastSibling ();
	}

	protected override void clearGrid(bool remove = false) {
		// Hides every card and ignores the remove flag, so the card objects are reused by later
		// updates.
		foreach (var character in targetIcons.Keys) {
			hideCard (character);
		}
	}

	private void hideTargets() {
		foreach (var target in targetIcons) {
			hideCard (target.Key);
		}

		if (hotKey) {
			hotKey.SetActive (false);
		}
	}

	private void updateTargets () {
		var targets = TargetManager.Targets;

		targetCount = 0;
		// Stored before the null check, so Update compares against this list on later frames.
		shownTargets = targets.Values.ToList ();

		if (targets != null && targets.Count > 0) {
			foreach (var target in targets) {
				if (target.Value.ChanceToHit > 0 && targetIcons.ContainsKey (target.Key)) {
					showCard (target.Key);
					targetCount++;

					// Moving each shown card to the end in map order leaves shown cards ordered
					// like the map. Hidden cards are pushed after them below.
					targetIcons [target.Key].transform.SetAsLastSibling ();
					// The card receives the whole HitChance for its summary.
					targetIcons [target.Key].gameObject.SendMessage ("SetSummary", target.Value);

				}
			}

			// Enemies absent from the target map and zero-chance targets are hidden here.
			foreach (var character in targetIcons.Keys.Except (targets.Where (t => t.Value.ChanceToHit > 0).Select (t => t.Key))) {
				hideCard (character);
			}

			if (hotKey) {
				hotKey.SetActive (targets != null && targets.Count > 0);
			}
		} else {
			hideTargets ();
		}
	}
}
