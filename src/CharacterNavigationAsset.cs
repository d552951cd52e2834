using UnityEngine;

/// <summary>
/// Character navigation settings, loaded from UI/Navigation. No code reads its fields yet.
/// </summary>
public class CharacterNavigationAsset : ScriptableObject
{
}
