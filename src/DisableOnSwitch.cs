/*
 * Defines a component whose only callback, Awake, has an empty body.
 */
using UnityEngine;

public class DisableOnSwitch : MonoBehaviour {
    void Awake() {
    }
}
