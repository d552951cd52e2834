using UnityEngine;

/// <summary>
/// Cover indicator display, loaded from UI/Cover/. No code reads its fields yet.
/// </summary>
public class CoverIndicatorAsset : ScriptableObject
{
}
