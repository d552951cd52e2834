using UnityEngine;

/// <summary>
/// What is seen through a window, loaded from Themes/WindowEffects/. MissionUtils.GetWindowEffect
/// picks one by the mission type or map area type it lists.
/// </summary>
public class WindowEffectsAsset : ScriptableObject
{
    public MissionType[] MissionTypes;
    public MapAreaType[] MapAreaTypes;
    public GameObject[] FishPrefabs;
}
