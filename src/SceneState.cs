using UnityEngine;

/// <summary>
/// A scene asset assigned in the inspector; Name is the scene name that LoadSceneEvent loads.
/// </summary>
public class SceneState : ScriptableObject
{
    public string Name;
}
