using UnityEngine;

/// <summary>
/// Special ability display, loaded from LevelUp/Special/. No code reads its fields yet.
/// </summary>
public class SpecialAsset : ScriptableObject
{
}
