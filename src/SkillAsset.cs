/*
 * Data asset for one skill: display fields, level, class, stat block, special, AI decision,
 * targeting flags, cooldown, turn and use counts, and a sound. ID is the Unity object's name, so
 * renaming the asset changes the id that saved skills look up.
 */
using UnityEngine;

public class SkillAsset : ScriptableObject, IDisplay
{
    /// <summary>
    /// Skill stores this ID when saved and finds the asset again by comparing it with each loaded
    /// skill's ID.
    /// </summary>
    public string ID
    {
        get
        {
            return name;
        }
    }
    public string Name;
    [TextArea(3, 10)]
    public string Description;
    public Sprite Icon;
    public Color Color = Color.white;
    public int Level;
    public PlayerStat.Type Stat;
    public Character.ClassType Class;
    public Stats Stats;
    public UsableSpecial Special;
    public AI.AIDecision AIDecision;
    public bool Active;
    public bool Self;
    public bool All;
    public bool RequireLocation;
    public bool IsWeaponType;
    public int Cooldown;
    public int Turns;
    public int Uses;
    public AudioClip SoundEffect;
    #region Display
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
        // The large icon is the same sprite as the small one.
        get
        {
            return Icon;
        }
    }

    public Color ColorDisplay
    {
        get
        {
            return Color;
        }
    }

    #endregion
}
