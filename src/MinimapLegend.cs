/*
 * Fills an item grid with the minimap's color key on first enable; isSetUp keeps later enables
 * from adding the six entries again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MinimapLegend : ItemGrid
{
	private bool isSetUp;
	
	void OnEnable()
	{
		if (!isSetUp)
		{
			clearGrid(false);
			
			addItem(GameColors.Yellow, "Goal");
			addItem(GameColors.Yellow, "Loot Boxes");
			addItem(GameColors.Orange, "Loot Drops");
			addItem(GameColors.BrightRed, "Hostiles");
			addItem(GameColors.Green, "Active Unit");
			addItem(GameColors.Blue, "Units");

			isSetUp = true;	
		}
	}

	/// <summary>
	/// Colors the first Image and labels the first text in the new grid item, skipping whichever is
	/// missing.
	/// </summary>
	private void addItem(Color color, string displayName)
	{
		var item = addToGrid();
		var icon = item.GetComponentInChildren<Image>();
		var txt = item.GetComponentInChildren<TextMeshProUGUI>();

		if (icon)
		{
			icon.color = color;	
		}

		if (txt)
		{
			txt.text = displayName;
		}
	}
}
