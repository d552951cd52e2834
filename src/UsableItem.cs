using System;
using UnityEngine;

/// <summary>
/// Equipment that is used up or recharges: grenades, mines, med kits and the like, carried in the
/// Usable slot. Uses, cooldown and effect turns come from the asset's stats and are tracked by a
/// UsableManager; as an IWeapon it is what the character holds when the Usable slot is active.
/// </summary>
[Serializable]
public class UsableItem : Equipment, IUsable, IWeapon
{
    [NonSerialized]
    private UsableManager mgr;

    private int maxUses;

    private int attackBonus;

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

    public GameObject SpawnPointPrefab
    {
        get { return Asset.SpawnPointPrefab; }
    }

    /// <summary>
    /// Played when the item is thrown or used.
    /// </summary>
    public AudioClip UseClip
    {
        get { return Asset.Clip; }
    }

    #region IUsable
    public AI.AIDecision AIDecision
    {
        get { return Asset.AIDecision; }
    }

    /// <summary>
    /// Another use of the same item sets the turns again to that item's remaining turns.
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
        get { return GetStatValue(PlayerStat.Type.Cooldown); }
    }

    public int UsesLeft
    {
        get { return manager.Uses; }
    }

    /// <summary>
    /// Assigning sets the uses and refills them; Reset puts back the asset's own Uses stat.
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

    /// <summary>
    /// Equipment has no area-of-everyone flag, so an item never spreads to the whole team.
    /// </summary>
    public bool All
    {
        get { return false; }
    }

    public bool RequireLocation
    {
        get { return Asset.RequireLocation; }
    }

    /// <summary>
    /// Items in the Usable slot are wielded like a weapon.
    /// </summary>
    public bool IsWeaponType
    {
        get { return Type == EquipmentType.Usable; }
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
    #endregion

    #region IWeapon
    /// <summary>
    /// The asset's Attack stat plus a bonus; assigning sets the bonus (Character.Initialize gives
    /// area items the attack of the AreaDamageBonus skills).
    /// </summary>
    public int Attack
    {
        get { return GetStatValue(PlayerStat.Type.Attack) + attackBonus; }
        set { attackBonus = value; }
    }

    public int Critical
    {
        get { return GetStatValue(PlayerStat.Type.Critical); }
    }

    public float Range
    {
        get { return GetStatValue(PlayerStat.Type.Range); }
    }

    public float AreaAttackRange
    {
        get { return GetStatValue(PlayerStat.Type.Area); }
    }

    /// <summary>
    /// A usable has no magazine: like ExplosiveCover it always reports one round of one, so it
    /// never needs a reload, and writes are ignored. Its limits are its uses.
    /// </summary>
    public int AmmoLeft
    {
        get { return 1; }
        set { }
    }

    public int AmmoCount
    {
        get { return 1; }
        set { }
    }

    public int Shots
    {
        get { return GetStatValue(PlayerStat.Type.Shots); }
    }

    public bool AreaEffect
    {
        get { return AreaAttackRange > 0; }
    }

    public Weapon.ClassType Class
    {
        get { return Asset.Class; }
    }

    public WeaponType WeaponType
    {
        get { return Asset.WeaponType; }
    }

    public WeaponRangedType RangedType
    {
        get { return Asset.RangedType; }
    }

    public EquipmentType EquipmentType
    {
        get { return Type; }
    }

    public AudioClip ExplosionClip
    {
        get { return Asset.ExplosionClip; }
    }
    #endregion

    private void applyBaseValues()
    {
        maxUses = GetStatValue(PlayerStat.Type.Uses);
        manager.Uses = maxUses;
        manager.Cooldown = GetStatValue(PlayerStat.Type.Cooldown);
        manager.TurnsLeft = GetStatValue(PlayerStat.Type.Turns);
    }
}
