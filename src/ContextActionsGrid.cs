/*
 * Declares only empty Awake, OnEnable, OnDisable and Start callbacks, so attaching it changes no
 * behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ContextActionsGrid : MonoBehaviour {
    private void Awake()
    {

    }

    void OnEnable() {

    }

    void OnDisable() {

    }

    void Start () {

    }
}
