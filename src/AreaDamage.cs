using Dialog;
using UnityEngine;

/// <summary>
/// The blast of an area weapon, standing in as the attacking entity while it explodes. Its
/// attack numbers are the weapon's, everything else about it is its thrower's.
/// </summary>
public class AreaDamage : IEntity
{
    public IEntity Attacker;

    public GameObject Object { get; set; }

    public IWeapon Weapon { get; set; }

    public Vector3 Position
    {
        get { return Object != null ? Object.transform.position : Attacker.Position; }
    }

    /// <summary>
    /// A blast has nothing to say.
    /// </summary>
    public DialogTree Dialog
    {
        get { return null; }
    }

    public string Name
    {
        get { return Attacker.Name; }
    }

    public Sprite Avatar
    {
        get { return Attacker.Avatar; }
    }

    public int Attack
    {
        get { return Weapon.Attack; }
    }

    public int Critical
    {
        get { return Weapon.Critical; }
    }

    public int Armor
    {
        get { return 0; }
    }

    public float Range
    {
        get { return Weapon.AreaAttackRange; }
    }

    public bool IsDefending { get; set; }

    public bool IsVisible { get; set; }

    public bool IsSelectable
    {
        get { return false; }
    }

    public bool Dead
    {
        get { return false; }
    }

    public bool ReallyDead
    {
        get { return false; }
    }

    public bool CanAttack
    {
        get { return true; }
    }

    public bool CanInteract
    {
        get { return false; }
    }

    public bool CanReceiveDamage
    {
        get { return false; }
    }

    public bool IsPlayerCharacter
    {
        get { return Attacker.IsPlayerCharacter; }
    }

    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        return Attacker.GetTotalStatValue(stat);
    }

    public StatusEffectStat[] GetAttackEffects()
    {
        return Weapon.GetAttackEffects();
    }

    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return 0;
    }
}
