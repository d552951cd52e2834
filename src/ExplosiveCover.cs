/*
 * An IWeapon whose attack, critical and area values are read live from Attacker's total stats.
 * Everything else is fixed: one shot, one round of ammo that setters cannot change, area effect
 * on, and no class, special, ammo type or equipment type. Attack effects and effect defense also
 * come from the attacker.
 */
using UnityEngine;

// used for grenade throwback
public class ExplosiveCover : IWeapon
{
    /// <summary>
    /// Attacker must be set before any stat-based member is read, because those members dereference
    /// it without a check.
    /// </summary>
    public IEntity Attacker;
    #region IWeapon
    public AudioClip ExplosionClip
    {
        get
        {
            return null;
        }
    }
    public float Range
    {
        get
        {
            // intentionally 1:1
            return Attacker.GetTotalStatValue(PlayerStat.Type.Area);
        }
    }
    /// <summary>
    /// AreaAttackRange equals Range; both are the attacker's integer Area stat widened to float.
    /// </summary>
    public float AreaAttackRange
    {
        get
        {
            return Attacker.GetTotalStatValue(PlayerStat.Type.Area);
        }
    }
    public int Attack
    {
        get
        {
            return Attacker.GetTotalStatValue(PlayerStat.Type.Attack);
        }
        // The assigned value is discarded, so Attack always reflects the attacker's current stat.
        set
        {
        }
    }
    public int Shots
    {
        get
        {
            return 1;
        }
    }
    public int Critical
    {
        get
        {
            return Attacker.GetTotalStatValue(PlayerStat.Type.Critical);
        }
    }
    public AmmoType AmmoType
    {
        get
        {
            return AmmoType.None;
        }
    }
    public int AmmoLeft
    {
        get
        {
            return 1;
        }
        set
        {
        }
    }
    public int AmmoCount
    {
        get
        {
            return 1;
        }
        set
        {
        }
    }
    public bool AreaEffect
    {
        get
        {
            return true;
        }
    }
    public StatusEffectStat[] GetAttackEffects()
    {
        return Attacker.GetAttackEffects();
    }
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return Attacker.GetEffectDefense(effect);
    }
    public Weapon.ClassType Class
    {
        get
        {
            return Weapon.ClassType.None;
        }
    }
    public UsableSpecial Special
    {
        get
        {
            return UsableSpecial.None;
        }
    }
    public WeaponType WeaponType
    {
        get
        {
            return WeaponType.Area;
        }
    }
    public WeaponRangedType RangedType
    {
        get
        {
            return WeaponRangedType.None;
        }
    }
    public EquipmentType EquipmentType
    {
        get
        {
            return EquipmentType.None;
        }
    }
    #endregion
}
