/*
 * Makes a bonfire flicker at random, forever. After a 2 to 5 second pause, the coroutine sets the
 * animator's Flicker flag on, off and on in 0.15 second steps. It then holds that last on for
 * 0.1875 to 0.3 seconds before turning it off again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonfireFlicker : MonoBehaviour {
    [SerializeField] Animator anim;
    bool flicker { set { if (anim != null) { anim.SetBool("Flicker", value); } } }

    void Start() {
        // Falls back to a child Animator when none is assigned, and the flicker setter skips a
        // null one.
        if (anim == null) anim = GetComponentInChildren<Animator>();
        StartCoroutine(flickerLight());
    }

    IEnumerator flickerLight() {
        var flickerYield = new WaitForSeconds(0.15f);
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            flicker = true;
            yield return flickerYield;
            flicker = false;
            yield return flickerYield;
            flicker = true;
            yield return new WaitForSeconds(0.15f * UnityEngine.Random.Range(1.25f, 2f));
            flicker = false;
        }
    }
}
