/*
 * Common contract for game entities: scene object, position, dialog, name and avatar, combat
 * stats, status flags and weapon. WalkOption reads Position when aiming at a target.
 */
using UnityEngine;
using Dialog;

public interface IEntity
{
    GameObject Object { get; }
    // Identification
    Vector3 Position { get; }
    DialogTree Dialog { get; }
    string Name { get; }
    Sprite Avatar { get; }

    // Common Attributes
    int Attack { get; }
    int Critical { get; }
    int Armor { get; }
    float Range { get;}

    bool IsDefending { get; set; }  // temporary defense boost from combat bar
    bool IsVisible { get; set; }

    bool IsSelectable { get; }

    bool Dead { get; }
    bool ReallyDead { get; }
    bool CanAttack { get; }
    bool CanInteract { get; }

    bool CanReceiveDamage { get; }

    bool IsPlayerCharacter { get; }

    int GetTotalStatValue(PlayerStat.Type stat);

    StatusEffectStat[] GetAttackEffects();
    int GetEffectDefense(CharacterStatus.Effect effect);


    IWeapon Weapon { get; }
}
