/*
 * A loading overlay that stays alive across scene loads and shows or hides itself when the global
 * ShowLoadingEvent or ClearLoadingEvent is raised, by setting the inherited modalVisible flag.
 */
using UnityEngine;
using GameEvents;


public class LoadingModal : Modal {
    GameObject arenaLoading;
    public static bool Ready {get; private set;}

    protected override void Awake() {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        // Ready is static and is set once this overlay has finished its own setup. Nothing here
        // sets it back to false.
        Ready = true;
    }

    protected override void OnEnable() {
        Events.instance.AddListener<ClearLoadingEvent>(onClearLoading);
        Events.instance.AddListener<ShowLoadingEvent>(onShowLoading);
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<ClearLoadingEvent>(onClearLoading);
        Events.instance.RemoveListener<ShowLoadingEvent>(onShowLoading);
    }

    void Start() {
    }

    private void onShowLoading(ShowLoadingEvent e) {
        modalVisible = true;
    }

    private void onClearLoading(ClearLoadingEvent e) {
        modalVisible = false;
    }
}
