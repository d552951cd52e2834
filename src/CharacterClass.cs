/*
 * Holds the editable data for one character class as a ScriptableObject asset: its class enum, the
 * weapon class types it lists, default equipment, lock flags and display art. The IDisplay members
 * hand these fields straight to display code, ToString gives the class enum's name, and help text
 * is always empty.
 */
using UnityEngine;

public class CharacterClass : ScriptableObject, IDisplay
{
    public Character.ClassType Class;
    public Weapon.ClassType[] Weapons;
    public string Name;
    [TextArea(3, 5)]
    public string Description;
    public EquipmentAsset[] DefaultEquipment;
    public Color Color = Color.white;
    public Sprite IconSmall;
    public Sprite IconLarge;
    public bool Locked;
    public bool Unlockable;
    public string[] Influences;
    public override string ToString()
    {
        return Class.ToString();
    }

    public string NameDisplay
    {
        get
        {
            return Name;
        }
    }
    public string DescriptionDisplay
    {
        get
        {
            return Description;
        }
    }
    public string HelpDisplay
    {
        get
        {
            return "";
        }
    }
    public Sprite IconDisplay
    {
        get
        {
            return IconSmall;
        }
    }

    public Sprite IconLargeDisplay
    {
        get
        {
            // A class asset with no large icon reuses its small icon, so callers get null only
            // when both sprites are unset.
            if (IconLarge != null)
            {
                return IconLarge;
            }
            return IconSmall;
        }
    }

    public Color ColorDisplay
    {
        get
        {
            return Color;
        }
    }
}
