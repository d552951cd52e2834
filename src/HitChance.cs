using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The chance, in whole percent, that the attacker hits the defender (or, for an area attack, the
/// location). It starts from the attacker's HitChance stat (its weapon's accuracy plus bonuses)
/// and adds each modifier that applies:
/// - the defender is defending: GameSettings.DefendHitModifier (-40);
/// - the defender is a character in cover: the cover's modifier, lowered further by the
///   defender's CoverEffectiveness;
/// - the attacker shoots on overwatch (outside its own turn): its OverwatchPenalty.
/// The result is kept between 0 and 100, and is 0 when the target is out of the attacker's
/// range. Values are worked out when read, so they follow the entities' current state.
/// </summary>
public class HitChance
{
    public IEntity Attacker;

    public IEntity Defender;

    private Vector3? attackLocation;

    private Vector3? defendLocation;

    /// <summary>
    /// Where the attacker shoots from; its own position unless set (the AI scores other tiles).
    /// </summary>
    public Vector3 AttackLocation
    {
        get { return attackLocation ?? Attacker.Position; }
        set { attackLocation = value; }
    }

    /// <summary>
    /// Where the shot lands; the defender's position unless set.
    /// </summary>
    public Vector3 DefendLocation
    {
        get
        {
            if (defendLocation.HasValue)
            {
                return defendLocation.Value;
            }
            return Defender != null ? Defender.Position : Vector3.zero;
        }
        set { defendLocation = value; }
    }

    /// <summary>
    /// True when the target lies farther from the attack location than the attacker's range.
    /// </summary>
    public bool OutOfRange
    {
        get { return Vector3.Distance(AttackLocation, DefendLocation) > Attacker.Range; }
    }

    public int ChanceToHit
    {
        get
        {
            if (Attacker == null || OutOfRange)
            {
                return 0;
            }

            int chance = Attacker.GetTotalStatValue(PlayerStat.Type.HitChance) + getModifiers().Sum(m => m.Value);
            return Mathf.Clamp(chance, 0, 100);
        }
    }

    /// <summary>
    /// Good shots (GameSettings.GoodShot, 65 and up) show yellow, bad ones (GameSettings.BadShot,
    /// 34 and below) red, the rest orange.
    /// </summary>
    public Color QualityColor
    {
        get
        {
            int chance = ChanceToHit;
            if (chance >= GameSettings.GoodShot)
            {
                return GameColors.Yellow;
            }
            if (chance <= GameSettings.BadShot)
            {
                return GameColors.Red;
            }
            return GameColors.Orange;
        }
    }

    private List<KeyValuePair<string, int>> getModifiers()
    {
        var modifiers = new List<KeyValuePair<string, int>>();

        if (Defender != null && Defender.IsDefending)
        {
            modifiers.Add(new KeyValuePair<string, int>("defending", GameSettings.DefendHitModifier));
        }

        Character defender = Defender as Character;
        if (defender != null && defender.InCover && defender.CanUseCover)
        {
            int cover = CoverGrouping.New(defender, DefendLocation, false).GetSingleCover().Modifier;
            modifiers.Add(new KeyValuePair<string, int>("cover", cover - defender.GetTotalStatValue(PlayerStat.Type.CoverEffectiveness)));
        }

        Character attacker = Attacker as Character;
        if (attacker != null && attacker.Overwatch && !BattleManager.IsTurn(attacker))
        {
            modifiers.Add(new KeyValuePair<string, int>("overwatch", attacker.GetTotalStatValue(PlayerStat.Type.OverwatchPenalty)));
        }

        return modifiers;
    }

    /// <summary>
    /// The chance and how it was made up, for logs.
    /// </summary>
    public override string ToString()
    {
        if (Attacker == null)
        {
            return "no attacker: 0%";
        }
        if (OutOfRange)
        {
            return "out of range: 0%";
        }

        var parts = new List<string> { string.Format("base {0}", Attacker.GetTotalStatValue(PlayerStat.Type.HitChance)) };
        parts.AddRange(getModifiers().Select(m => string.Format("{0} {1}", m.Key, m.Value)));
        return string.Format("{0} = {1}%", string.Join(", ", parts.ToArray()), ChanceToHit);
    }
}
