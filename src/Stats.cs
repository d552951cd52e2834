/*
 * GetStatValue and SetStatValue map each PlayerStat.Type to its int field through a switch.
 * AddStats, CopyStats and GetStatDisplayValue reach stats only through those two virtual methods,
 * so a subclass that overrides them extends every bulk operation at once. Status effects sit in a
 * separate array: the bulk methods concatenate or copy it, and the two query methods filter it or
 * sum over it. The fsObject attribute names SerializableProcessor for FullSerializer, and the two
 * ISerializable hooks are empty here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

/// <summary>
/// A set of stat values, one field per stat that characters, equipment, skills, status effects
/// and subs carry, plus the status effects they cause or resist. Stats without a field read as 0
/// and ignore writes; subclasses add their own fields (CharacterStats, SubStats).
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Stats : ISerializable
{
    public int Constitution;
    public int Awareness;
    public int Reaction;
    public int Speed;
    public int Grit;
    public int Health;
    public int Attack;
    public int Critical;
    public int Range;
    public int Armor;
    public int Moves;
    public int HitChance;
    public int Shots;
    public int Ammo;
    public int Turns;
    public int Uses;
    public int Area;
    public int Cooldown;
    public int CriticalChance;
    public int Movement;
    public int AreaOfAffect;
    public int SubRevive;
    public int Dodge;
    public int VisibleRange;
    public int CoverEffectiveness;
    public int OverwatchPenalty;

    /// <summary>
    /// It starts as an empty array, but it is a public, serialized field that can end up null, so
    /// every reader below checks for null first.
    /// </summary>
    public StatusEffectStat[] StatusEffects = new StatusEffectStat[0];

    /// <summary>
    /// Any PlayerStat.Type without a case here returns 0. A subclass override can add its own cases
    /// and fall back to this method for the rest.
    /// </summary>
    public virtual int GetStatValue(PlayerStat.Type stat)
    {
        switch (stat)
        {
            case PlayerStat.Type.Constitution: return Constitution;
            case PlayerStat.Type.Awareness: return Awareness;
            case PlayerStat.Type.Reaction: return Reaction;
            case PlayerStat.Type.Speed: return Speed;
            case PlayerStat.Type.Grit: return Grit;
            case PlayerStat.Type.Health: return Health;
            case PlayerStat.Type.Attack: return Attack;
            case PlayerStat.Type.Critical: return Critical;
            case PlayerStat.Type.Range: return Range;
            case PlayerStat.Type.Armor: return Armor;
            case PlayerStat.Type.Moves: return Moves;
            case PlayerStat.Type.HitChance: return HitChance;
            case PlayerStat.Type.Shots: return Shots;
            case PlayerStat.Type.Ammo: return Ammo;
            case PlayerStat.Type.Turns: return Turns;
            case PlayerStat.Type.Uses: return Uses;
            case PlayerStat.Type.Area: return Area;
            case PlayerStat.Type.Cooldown: return Cooldown;
            case PlayerStat.Type.CriticalChance: return CriticalChance;
            case PlayerStat.Type.Movement: return Movement;
            case PlayerStat.Type.AreaOfAffect: return AreaOfAffect;
            case PlayerStat.Type.SubRevive: return SubRevive;
            case PlayerStat.Type.Dodge: return Dodge;
            case PlayerStat.Type.VisibleRange: return VisibleRange;
            case PlayerStat.Type.CoverEffectiveness: return CoverEffectiveness;
            case PlayerStat.Type.OverwatchPenalty: return OverwatchPenalty;
            default: return 0;
        }
    }

    /// <summary>
    /// Writes to types with no case are dropped silently, so a later GetStatValue for that type
    /// still returns 0.
    /// </summary>
    public virtual void SetStatValue(PlayerStat.Type stat, int value)
    {
        switch (stat)
        {
            case PlayerStat.Type.Constitution: Constitution = value; break;
            case PlayerStat.Type.Awareness: Awareness = value; break;
            case PlayerStat.Type.Reaction: Reaction = value; break;
            case PlayerStat.Type.Speed: Speed = value; break;
            case PlayerStat.Type.Grit: Grit = value; break;
            case PlayerStat.Type.Health: Health = value; break;
            case PlayerStat.Type.Attack: Attack = value; break;
            case PlayerStat.Type.Critical: Critical = value; break;
            case PlayerStat.Type.Range: Range = value; break;
            case PlayerStat.Type.Armor: Armor = value; break;
            case PlayerStat.Type.Moves: Moves = value; break;
            case PlayerStat.Type.HitChance: HitChance = value; break;
            case PlayerStat.Type.Shots: Shots = value; break;
            case PlayerStat.Type.Ammo: Ammo = value; break;
            case PlayerStat.Type.Turns: Turns = value; break;
            case PlayerStat.Type.Uses: Uses = value; break;
            case PlayerStat.Type.Area: Area = value; break;
            case PlayerStat.Type.Cooldown: Cooldown = value; break;
            case PlayerStat.Type.CriticalChance: CriticalChance = value; break;
            case PlayerStat.Type.Movement: Movement = value; break;
            case PlayerStat.Type.AreaOfAffect: AreaOfAffect = value; break;
            case PlayerStat.Type.SubRevive: SubRevive = value; break;
            case PlayerStat.Type.Dodge: Dodge = value; break;
            case PlayerStat.Type.VisibleRange: VisibleRange = value; break;
            case PlayerStat.Type.CoverEffectiveness: CoverEffectiveness = value; break;
            case PlayerStat.Type.OverwatchPenalty: OverwatchPenalty = value; break;
        }
    }

    /// <summary>
    /// Plain integer text, so Armor 3 gives "3". Subclasses can override this to format
    /// differently.
    /// </summary>
    public virtual string GetStatDisplayValue(PlayerStat.Type stat)
    {
        return GetStatValue(stat).ToString();
    }

    /// <summary>
    /// Adds every stat of the other set to this one and appends its status effects.
    /// </summary>
    public void AddStats(Stats other)
    {
        // Enum.GetValues walks every PlayerStat.Type, including types with no field, whose sums
        // are read as 0 and then written nowhere. For example, Attack 5 plus another set's Attack
        // 2 leaves Attack 7. other must not be null, because it is dereferenced on every step.
        foreach (PlayerStat.Type stat in (PlayerStat.Type[])Enum.GetValues(typeof(PlayerStat.Type)))
        {
            // Both sides go through the virtual accessors, so stats that a subclass adds are
            // summed as well.
            SetStatValue(stat, GetStatValue(stat) + other.GetStatValue(stat));
        }

        if (other.StatusEffects != null)
        {
            // Effects are appended, not merged. Adding a set that holds the same effect keeps both
            // entries, and GetEffectDefense later counts both. A null array on this set is treated
            // as empty.
            StatusEffects = (StatusEffects ?? new StatusEffectStat[0]).Concat(other.StatusEffects).ToArray();
        }
    }

    /// <summary>
    /// Replaces every stat of this set with the other's values and copies its status effects.
    /// </summary>
    public void CopyStats(Stats other)
    {
        // Every enum value is written, so afterwards this set's GetStatValue matches other's for
        // every type it can store.
        foreach (PlayerStat.Type stat in (PlayerStat.Type[])Enum.GetValues(typeof(PlayerStat.Type)))
        {
            SetStatValue(stat, other.GetStatValue(stat));
        }

        // ToArray builds a new array, so later writes to this array's slots leave other's array
        // unchanged.
        StatusEffects = other.StatusEffects != null ? other.StatusEffects.ToArray() : new StatusEffectStat[0];
    }

    /// <summary>
    /// The effects this set may cause on an attack (a positive attack chance).
    /// </summary>
    public StatusEffectStat[] GetAttackEffects()
    {
        if (StatusEffects == null)
        {
            return new StatusEffectStat[0];
        }

        // Effects with an AttackChance of 0 or less are left out. The result is always a new
        // array, and it is empty when nothing qualifies.
        return StatusEffects.Where(e => e.AttackChance > 0).ToArray();
    }

    /// <summary>
    /// The summed chance to resist the effect.
    /// </summary>
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        if (StatusEffects == null)
        {
            return 0;
        }

        // Sums DefendChance over every entry for this effect, so entries of 20 and 15 give 35, and
        // no match gives 0. LINQ's Sum throws OverflowException if the total goes past the int
        // range.
        return StatusEffects.Where(e => e.Effect == effect).Sum(e => e.DefendChance);
    }

    /// <summary>
    /// Empty hooks that subclasses can override; this base class does no extra work before saving
    /// or after loading.
    /// </summary>
    public virtual void OnSerializing()
    {
    }

    public virtual void OnDeserialized()
    {
    }
}
