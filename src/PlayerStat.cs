/*
 * Describes one player stat as a ScriptableObject: its name, description, icons, the Type value it
 * stands for and a list of influence strings. Display code reads it through IDisplay; the large
 * icon falls back to the small one, the colour is always the shared default and the help text is
 * always empty.
 */
using UnityEngine;

public class PlayerStat : ScriptableObject, IDisplay
{
    public string Name;
    [TextArea(3, 5)]
    public string Description;
    public Sprite Icon;
    public Sprite IconLarge;
    public Type StatType;
    public string[] Influences;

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
            return Icon;
        }
    }

    public Sprite IconLargeDisplay
    {
        get
        {
            // Stats without a large icon show their small icon instead.
            if (IconLarge != null)
            {
                return IconLarge;
            }
            return Icon;
        }
    }

    public Color ColorDisplay
    {
        get
        {
            return GameColors.DefaultColor;
        }
    }

    /// <summary>
    /// Identifiers for stats and related quantities, passed to calls such as Skill.GetStatValue.
    /// None comes first, so it is the value of any unset field of this type.
    /// </summary>
    public enum Type
    {
        None,
        Constitution,
        Awareness,
        Reaction,
        Speed,
        Grit,
        Health,
        Attack,
        Critical,
        Range,
        Armor,
        Moves,
        MovesLeft,
        HitChance,
        Shots,
        Ammo,
        Turns,
        Uses,
        Area,
        Cooldown,
        CriticalChance,
        Fuel,
        Credits,
        TeamSize,
        FuelExtraction,
        Movement,
        Merc,
        Rental,
        BaseCredits,
        BaseTeam,
        BaseSubs,
        LevelUp,
        NewEquipment,
        LootCollected,
        MinHits,
        MaxHits,
        FollowOn,
        FollowOff,
        AreaOfAffect,
        SubRevive,
        Initiative,
        CoverEffectiveness,
        VisibleRange,
        MinDamage,
        MaxDamage,
        Dodge,
        OverwatchPenalty,
        HealthMax,
        HealthAdditional,
        EquipmentDB
        , Point
        , Trailer
    }
}
