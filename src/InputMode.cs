/*
 * Hides the mouse, controller, game and modal indicators and the selected-name text at start,
 * skipping any that are unassigned. Update is empty, so nothing here shows them again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class InputMode : MonoBehaviour {
    [SerializeField]
    GameObject mouseDisplay = null;

    [SerializeField]
    GameObject controllerDisplay = null;

    [SerializeField]
    GameObject gameDisplay = null;

    [SerializeField]
    GameObject modalDisplay = null;

    [SerializeField]
    TextMeshProUGUI selectedName = null;

    string currentlySelected;

    void Start() {
        if (mouseDisplay) {
            mouseDisplay.SetActive(false);
        }
        if (controllerDisplay) {
            controllerDisplay.SetActive(false);
        }
        if (gameDisplay) {
            gameDisplay.SetActive(false);
        }
        if (modalDisplay) {
            modalDisplay.SetActive(false);
        }
        if (selectedName) {
            selectedName.gameObject.SetActive(false);
        }
    }

    void Update() {
    }
}
