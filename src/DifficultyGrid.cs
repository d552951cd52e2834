/*
 * Rebuilds the grid with one item per difficulty asset and hands each asset to the new item's
 * SetDifficulty method by message.
 */
using System.Collections.Generic;

public class DifficultyGrid : ItemGrid {
    public void SetDifficulties(IEnumerable<DifficultyAsset> difficulties) {
        clearGrid(false);

        foreach (DifficultyAsset asset in difficulties) {
            var go = addToGrid();
            go.SendMessage("SetDifficulty", asset);
        }
    }
}
