/*
 * A ScriptableObject that pairs an ammo type with an equipment type and shows its own name,
 * description and icon through IDisplay.
 */
using UnityEngine;

public class AmmoHelpAsset : ScriptableObject, IDisplay
{
    public string Name;
    public string Description;
    public Sprite Icon;

    public AmmoType AmmoType;
    public EquipmentType EquipmentType;

    #region IDisplay
    public string NameDisplay { get { return Name; } }
    public string DescriptionDisplay { get { return Description; } }
    /// <summary>
    /// There is no help text, both icon sizes reuse the same Icon, and the color is always white.
    /// </summary>
    public string HelpDisplay { get { return ""; } }
    public Sprite IconDisplay { get { return Icon; } }
    public Sprite IconLargeDisplay { get { return Icon; } }
    public Color ColorDisplay { get { return Color.white; } }
    #endregion
}
