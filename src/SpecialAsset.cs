using UnityEngine;

/// <summary>
/// Special ability display, loaded from LevelUp/Special/.
/// </summary>
public class SpecialAsset : ScriptableObject
{
}
