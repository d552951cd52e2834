using Dialog;
using UnityEngine;

/// <summary>
/// A non-combatant character in the arena, such as a merchant, built by NPCAssembly from its
/// asset and scene object. It takes no part in battle: it cannot attack or be damaged.
/// </summary>
public class NPC : IEntity
{
    public NPCAsset Asset;

    private DialogTree dialog;

    public GameObject Object { get; set; }

    public Vector3 Position
    {
        get { return Object.transform.position; }
    }

    /// <summary>
    /// Read from the asset's dialog file on first use; null when the asset has none.
    /// </summary>
    public DialogTree Dialog
    {
        get
        {
            if (dialog == null && Asset.Dialog != null)
            {
                dialog = new DialogTree { DialogAsset = Asset.Dialog };
            }
            return dialog;
        }
    }

    public string Name
    {
        get { return Asset.Name; }
    }

    public Sprite Avatar
    {
        get { return Asset.Avatar; }
    }

    public int Attack
    {
        get { return 0; }
    }

    public int Critical
    {
        get { return 0; }
    }

    public int Armor
    {
        get { return 0; }
    }

    public float Range
    {
        get { return 0; }
    }

    public bool IsDefending { get; set; }

    public bool IsVisible { get; set; }

    public bool IsSelectable
    {
        get { return true; }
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
        get { return false; }
    }

    public bool CanInteract
    {
        get { return Dialog != null; }
    }

    public bool CanReceiveDamage
    {
        get { return false; }
    }

    public bool IsPlayerCharacter
    {
        get { return false; }
    }

    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        return 0;
    }

    public StatusEffectStat[] GetAttackEffects()
    {
        return new StatusEffectStat[0];
    }

    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return 0;
    }

    public IWeapon Weapon
    {
        get { return null; }
    }
}
