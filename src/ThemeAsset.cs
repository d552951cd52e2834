using UnityEngine;

/// <summary>
/// Visual theme applied to a room or facility, loaded from Themes/Assets/.
/// </summary>
public class ThemeAsset : ScriptableObject
{
}
