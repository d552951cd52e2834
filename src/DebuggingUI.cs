using UnityEngine;

/// <summary>
/// Item grid for the debug log; it adds only a log object reference.
/// </summary>
public class DebuggingUI : ItemGrid {
    [SerializeField]
    GameObject debugLog = null;
}
