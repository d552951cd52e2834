using System;
using UnityEngine;

/// <summary>
/// An active skill: used in battle like an item, with the uses, cooldown and effect turns of its
/// asset tracked by a UsableManager. CooldownReduction (zero or below, from the character's
/// cooldown-reducing skills) shortens the cooldown, never below 0.
/// </summary>
[Serializable]
public class UsableSkill : Skill, IUsable
{
    [NonSerialized]
    private UsableManager mgr;

    private int maxUses;

    private int cooldownReduction;

    private UsableManager manager
    {
        get
        {
            if (mgr == null)
            {
                mgr = new UsableManager();
                applyBaseValues();
            }
            return mgr;
        }
    }

    public int CooldownReduction
    {
        get { return cooldownReduction; }
        set
        {
            cooldownReduction = value;
            manager.Cooldown = Cooldown;
        }
    }

    public string ID
    {
        get { return Asset.ID; }
    }

    public AI.AIDecision AIDecision
    {
        get { return Asset.AIDecision; }
    }

    /// <summary>
    /// Another use of the same skill sets the turns again to that use's remaining turns.
    /// </summary>
    public void Extend(IUsable usable)
    {
        manager.TurnsLeft = usable.TurnsLeft;
    }

    public int TurnsLeft
    {
        get { return manager.TurnsLeft; }
    }

    public int CooldownLeft
    {
        get { return manager.Cooldown; }
    }

    public int Cooldown
    {
        get { return Mathf.Max(0, Asset.Cooldown + cooldownReduction); }
    }

    public int UsesLeft
    {
        get { return manager.Uses; }
    }

    /// <summary>
    /// Assigning sets the uses and refills them; Reset puts back the asset's own Uses.
    /// </summary>
    public int MaxUses
    {
        get { return maxUses; }
        set
        {
            maxUses = value;
            manager.Uses = value;
            manager.Reset();
        }
    }

    public bool Self
    {
        get { return Asset.Self; }
    }

    public bool All
    {
        get { return Asset.All; }
    }

    public bool RequireLocation
    {
        get { return Asset.RequireLocation; }
    }

    public bool IsWeaponType
    {
        get { return Asset.IsWeaponType; }
    }

    public bool CanUse()
    {
        return manager.CanUse();
    }

    public void Use()
    {
        manager.Use();
    }

    public void Increment()
    {
        manager.Increment();
    }

    public void Reset()
    {
        applyBaseValues();
        manager.Reset();
    }

    public AudioClip SoundEffect
    {
        get { return Asset.SoundEffect; }
    }

    private void applyBaseValues()
    {
        maxUses = Asset.Uses;
        manager.Uses = maxUses;
        manager.Cooldown = Cooldown;
        manager.TurnsLeft = Asset.Turns;
    }
}
