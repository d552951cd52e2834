using UnityEngine;

/// <summary>
/// Cover indicator display, loaded from UI/Cover/.
/// </summary>
public class CoverIndicatorAsset : ScriptableObject
{
}
