using UnityEngine;

/// <summary>
/// Build version asset, loaded from Resources/Version by AssetFinder.Version.
/// </summary>
public class GameVersion : ScriptableObject
{
}
