/*
 * Keeps the debug display active exactly while GameManager.DebugMode is on, checked each frame and
 * changed only when they differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMode : MonoBehaviour {
    [SerializeField]
    GameObject debugDisplay = null;

    void Update() {
        if (debugDisplay && debugDisplay.activeSelf != GameManager.DebugMode) {
            debugDisplay.SetActive(GameManager.DebugMode);
        }
    }
}
