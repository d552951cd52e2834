/*
 * Hides every child button on enable and shows them again after a start delay, so their own enable
 * logic runs anew. A scene start restarts the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;

public class FadeInButtons : MonoBehaviour {
	private ButtonUI[] buttons;

    [SerializeField]
    private float startDelay = 1.0f;

    [SerializeField]
    private float buttonFadeDelay = 0.75f;

    private void Awake() {
        // Collected once; GetComponentsInChildren without its include-inactive flag skips buttons
        // already inactive at this point.
        buttons = GetComponentsInChildren<ButtonUI>();
    }

	private void OnEnable() {
        // Started by name so StopCoroutine with the same name can stop it in OnDisable and on a
        // scene start.
        StartCoroutine("StartAnimations");
        Events.instance.AddListener<SceneStartEvent>(onSceneStart); // for animated buttons
	}

    private void OnDisable() {
        StopCoroutine("StartAnimations");
        Events.instance.RemoveListener<SceneStartEvent>(onSceneStart); // for animated buttons
    }

    private void onSceneStart(SceneStartEvent e) {
        StopCoroutine("StartAnimations");
        // Stopping first keeps two runs from overlapping, so a late reveal cannot show buttons in
        // the middle of a new delay.
        StartCoroutine("StartAnimations"); // update button animations
    }

    private System.Collections.IEnumerator StartAnimations() {
        foreach(ButtonUI button in buttons) {
            button.gameObject.SetActive(false);
        }
        
        yield return new WaitForSeconds(startDelay);
        
        foreach(ButtonUI button in buttons) {
            button.gameObject.SetActive(true);
        }
    }
}
