using UnityEngine;

/// <summary>
/// An external link with the icon shown on its button (OpenLinkButton).
/// </summary>
public class IconLink : ScriptableObject
{
    public Sprite Icon;
    public string Link;
}
