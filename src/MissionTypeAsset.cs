using UnityEngine;

/// <summary>
/// Per-MissionType settings, loaded from Missions/MissionTypes. No code reads its fields yet.
/// </summary>
public class MissionTypeAsset : ScriptableObject
{
}
