/*
 * Weapon contract covering attack, critical, range, ammo and shot counts, area effects, on-hit
 * status effects and type classifications; Attack, AmmoLeft and AmmoCount are the only settable
 * members.
 */
using UnityEngine;

public interface IWeapon
{
    int Attack { get; set; }

    int Critical { get; }

    float Range { get; }

    float AreaAttackRange { get; }

    int AmmoLeft { get; set; }

    int AmmoCount { get; set; }

    AmmoType AmmoType { get; }

    int Shots { get; }

    bool AreaEffect { get; }

    StatusEffectStat[] GetAttackEffects();

    Weapon.ClassType Class { get; }

    UsableSpecial Special { get; }

    WeaponType WeaponType { get; }

    WeaponRangedType RangedType { get; }

    EquipmentType EquipmentType { get; }

    AudioClip ExplosionClip { get; }
}
