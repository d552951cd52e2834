using UnityEngine;

/// <summary>
/// Controller button glyph, loaded from UI/Controller/Elements/. No code reads its fields yet.
/// </summary>
public class JoystickGlyphAsset : ScriptableObject
{
}
