/*
 * Asks for the scene held in the serialized scene asset to be loaded, by its name.
 */
using GameEvents;
using UnityEngine;

public class LoadSceneButton : ButtonUI {
    [SerializeField]
    private SceneState scene;

    protected override void onClick() {
        Events.instance.Raise(new LoadSceneEvent{
            Name = scene.Name
        });
    }
}
