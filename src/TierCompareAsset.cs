using UnityEngine;

/// <summary>
/// Equipment tier comparison display, loaded from UI/Comparisons/.
/// </summary>
public class TierCompareAsset : ScriptableObject
{
}
