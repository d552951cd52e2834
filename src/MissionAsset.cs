using UnityEngine;

/// <summary>
/// Designer-made mission settings, loaded from Missions/MissionAssets.
/// </summary>
public class MissionAsset : ScriptableObject
{
    /// <summary>
    /// None accepts any difficulty; any other value fixes the mission's difficulty.
    /// </summary>
    public Mission.Difficulty Difficulty;
    /// <summary>
    /// Optional background drawn behind the tiles; the minimap clears to black when it is set.
    /// </summary>
    public Sprite TileBackground;
}
