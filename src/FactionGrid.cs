/*
 * Rebuilds the grid with one item per faction asset and hands each asset to the new item's
 * SetFaction method by message.
 */
using System.Collections.Generic;

public class FactionGrid : ItemGrid {
    //--- Methods ------
    public void SetFactions(IEnumerable<FactionAsset> factions) {
        clearGrid(false);

        foreach (FactionAsset asset in factions) {
            var go = addToGrid();
            go.SendMessage("SetFaction", asset);
        }
    }
}
