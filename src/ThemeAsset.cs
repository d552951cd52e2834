using UnityEngine;

/// <summary>
/// Visual theme applied to a room or facility, loaded from Themes/Assets/. No code reads its fields yet.
/// </summary>
public class ThemeAsset : ScriptableObject
{
}
