using UnityEngine;

/// <summary>
/// Loot drop definition, loaded from Environment/Loot/.
/// </summary>
public class LootDropAsset : ScriptableObject
{
}
