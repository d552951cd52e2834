/*
 * Keeps this grid hidden by deactivating its own GameObject each time it is enabled.
 */
using UnityEngine;

public class SummaryBonusGrid : ItemGrid {
    void OnEnable() {
        gameObject.SetActive(false);
    }
}
