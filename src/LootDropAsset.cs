using UnityEngine;

/// <summary>
/// Loot drop definition, loaded from Environment/Loot/. No code reads its fields yet.
/// </summary>
public class LootDropAsset : ScriptableObject
{
}
