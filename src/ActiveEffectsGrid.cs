/*
 * Clears the grid and adds one item for each special of the given character.
 */
using UnityEngine;

public class ActiveEffectsGrid : ItemGrid {
	public void SetCharacter(Character details) {
		clearGrid(false);
		foreach (var special in details.GetAllSpecials()) {
			var item = addToGrid();
			item.SendMessage("SetSpecial", special);
		}
	}
}
