using UnityEngine;

/// <summary>
/// Character navigation settings, loaded from UI/Navigation.
/// </summary>
public class CharacterNavigationAsset : ScriptableObject
{
}
