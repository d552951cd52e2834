using UnityEngine;

/// <summary>
/// Zone definition, loaded from Missions/Zones. No code reads its fields yet.
/// </summary>
public class ZoneAsset : ScriptableObject
{
}
