using System;
using UnityEngine;

/// <summary>
/// An equipped gun or launcher. Its numbers come from the asset's stats; the ammo in the magazine
/// and any attack bonus are kept on the instance and are not saved (Character.Initialize sets
/// them again).
/// </summary>
[Serializable]
public class Weapon : Equipment, IWeapon
{
    public enum ClassType
    {
        None,
        Revolver,
        SMG,
        Sniper,
        Heavy,
        Bow,
        Whaler
    }

    private int attackBonus;

    private int ammoLeft;

    private int ammoCount;

    /// <summary>
    /// The asset's Attack stat plus a bonus; assigning sets the bonus.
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

    /// <summary>
    /// The radius of the area the weapon hits, its Area stat; 0 for single-target weapons.
    /// </summary>
    public float AreaAttackRange
    {
        get { return GetStatValue(PlayerStat.Type.Area); }
    }

    public int AmmoLeft
    {
        get { return ammoLeft; }
        set { ammoLeft = value; }
    }

    public int AmmoCount
    {
        get { return ammoCount; }
        set { ammoCount = value; }
    }

    public int Shots
    {
        get { return GetStatValue(PlayerStat.Type.Shots); }
    }

    public bool AreaEffect
    {
        get { return AreaAttackRange > 0; }
    }

    public ClassType Class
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

    public AudioClip ReloadClip
    {
        get { return Asset.ReloadClip; }
    }

    /// <summary>
    /// The shot drawn from the muzzle to the target (a path, a fan of paths, a beam or a shell).
    /// </summary>
    public GameObject AmmoPrefab
    {
        get { return Asset.AmmoPrefab; }
    }

    /// <summary>
    /// The flash shown at the muzzle while the shot flies.
    /// </summary>
    public GameObject MaskPrefab
    {
        get { return Asset.MaskPrefab; }
    }

    /// <summary>
    /// How long the shot takes to reach the target, in seconds.
    /// </summary>
    public float EmissionDuration
    {
        get { return Asset.EmissionDuration; }
    }
}
