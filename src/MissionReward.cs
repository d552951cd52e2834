/*
 * Each IDisplay member is chosen by Type. Equipment and Character rewards pass the request to the
 * object they hold. Credits and Fuel rewards build their own name and color. Anything else falls
 * back to empty strings, null sprites and white. Fields that do not match Type are never read, so
 * only the one Type selects matters.
 */
using System;
using UnityEngine;

/// <summary>
/// Something a mission hands out: a piece of equipment, a character who joins, credits or fuel.
/// Shown like the thing it holds; credits and fuel show their amount.
/// </summary>
[Serializable]
public class MissionReward : IDisplay
{
    public enum RewardType
    {
        None,
        Equipment,
        Character,
        Credits,
        Fuel
    }

    public RewardType Type;
    public IEquipment Equipment;
    public Character Character;
    public int Credits;
    public int Fuel;

    private IDisplay item
    {
        get
        {
            if (Type == RewardType.Equipment)
            {
                // An Equipment object that does not implement IDisplay gives null here, and the
                // reward then displays as empty.
                return Equipment as IDisplay;
            }
            if (Type == RewardType.Character)
            {
                return Character;
            }
            return null;
        }
    }

    public string NameDisplay
    {
        get
        {
            if (item != null)
            {
                return item.NameDisplay;
            }
            if (Type == RewardType.Credits)
            {
                // For example, Credits = 250 shows as "250 Credits".
                return string.Format("{0} Credits", Credits);
            }
            if (Type == RewardType.Fuel)
            {
                return string.Format("{0} Fuel", Fuel);
            }
            // None, and an Equipment or Character reward whose object is null, both get an empty
            // name.
            return "";
        }
    }

    public string DescriptionDisplay
    {
        // Credits and Fuel rewards have no description, help text or icons; they only supply a
        // name and a color.
        get { return item != null ? item.DescriptionDisplay : ""; }
    }

    public string HelpDisplay
    {
        get { return item != null ? item.HelpDisplay : ""; }
    }

    public Sprite IconDisplay
    {
        get { return item != null ? item.IconDisplay : null; }
    }

    public Sprite IconLargeDisplay
    {
        get { return item != null ? item.IconLargeDisplay : null; }
    }

    public Color ColorDisplay
    {
        get
        {
            if (item != null)
            {
                return item.ColorDisplay;
            }
            if (Type == RewardType.Credits)
            {
                return GameColors.CreditsYellow;
            }
            if (Type == RewardType.Fuel)
            {
                return GameColors.FuelRed;
            }
            return Color.white;
        }
    }
}
