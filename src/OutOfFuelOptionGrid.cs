/*
 * Rebuilds the grid on each enable with fuel packs of 10, 5, 3, 2 and 1. Each pack costs the unit
 * cost times its amount, so a unit cost of 4 makes the 10 pack cost 40.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


public class OutOfFuelOptionGrid : ItemGrid {

	private void OnEnable() {
		clearGrid(false);
		if(GameState.instance == null) {//if in level selection
			return;
		}
		foreach(int fuel in new int[] { 10, 5, 3, 2, 1 }) {
			Debug.Log("show fuel option for " + fuel);

			int cost = StatCalculator.GetFuelUnitCost(true) * fuel;

			GameObject o = addToGrid();
			TextMeshProUGUI t = o.GetComponentInChildren<TextMeshProUGUI>();
			ButtonUI b = o.GetComponentInChildren<ButtonUI>();

			t.text = $"Buy {fuel} fuel for {cost} credits";
			// Whether the pack is affordable is checked only when the grid is built.
			b.Interactable = GameState.instance.Credits >= cost;
			addClickAction(b, cost, fuel);
		}
	}

	private void addClickAction(ButtonUI button, int cost, int fuel) {
		button.OnClick = () => {

			GameEvents.Events.instance.Raise( new GameEvents.BuyFuelEvent() {
				Credits = cost,
				Fuel = fuel,
			} );
		};
	}
}
