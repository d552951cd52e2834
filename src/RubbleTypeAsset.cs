using UnityEngine;

/// <summary>
/// Window rubble kind, loaded from Themes/WindowRubble/. The ID is the asset name (e.g. "coral").
/// </summary>
public class RubbleTypeAsset : ScriptableObject
{
    public string ID
    {
        get { return this.name; }
    }
}
