/*
 * Holds Inspector references to a follow-mode container and its checkbox.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleQueueSettings : MonoBehaviour {
    [SerializeField]
    GameObject followModeContainer = null;

    [SerializeField]
    Toggle followModeCheckbox = null;
}
