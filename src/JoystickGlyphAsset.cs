using UnityEngine;

/// <summary>
/// Controller button glyph, loaded from UI/Controller/Elements/.
/// </summary>
public class JoystickGlyphAsset : ScriptableObject
{
}
