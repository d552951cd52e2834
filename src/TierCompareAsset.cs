using UnityEngine;

/// <summary>
/// Equipment tier comparison display, loaded from UI/Comparisons/. No code reads its fields yet.
/// </summary>
public class TierCompareAsset : ScriptableObject
{
}
