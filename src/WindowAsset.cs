using UnityEngine;

/// <summary>
/// Window definition, loaded from Themes/Windows/. No code reads its fields yet.
/// </summary>
public class WindowAsset : ScriptableObject
{
}
