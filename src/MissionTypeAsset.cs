using UnityEngine;

/// <summary>
/// Per-MissionType settings, loaded from Missions/MissionTypes.
/// </summary>
public class MissionTypeAsset : ScriptableObject
{
}
