using UnityEngine;

/// <summary>
/// The formulas behind the stats Character works out rather than sums. Attributes and class
/// points run from 0 to GameSettings.SkillPointsMax (5), and each GameSettings "Max...X" constant
/// is the bonus X gives at full points, shared out evenly below that (rounded): Constitution 3
/// adds 3/5 of MaxConstitutionHealthMax (20), that is 12. Class bonuses count the points of that
/// class only. Gear, skills and effects that carry the stat itself add to the result.
/// </summary>
public static class StatCalculator
{
    /// <summary>
    /// Credits per equipment tier and per character level: prices scale with tier and level at the
    /// size of the smallest objective bonus (100).
    /// </summary>
    private const int CreditsPerTier = 100;
    private const int CreditsPerLevel = 100;

    private static int scaled(int points, int maxBonus)
    {
        return Mathf.RoundToInt(points * maxBonus / GameSettings.SkillPointsMax);
    }

    private static int attribute(Character character, PlayerStat.Type stat)
    {
        return character.GetTotalStatValue(stat);
    }

    private static int classPoints(Character character, Character.ClassType klass)
    {
        return character.GetStatValue(klass);
    }

    /// <summary>
    /// The stat as held by the character and everything it wears and uses, without the formula
    /// Character applies to it (that formula is the one being worked out here).
    /// </summary>
    private static int summed(Character character, PlayerStat.Type stat)
    {
        if (character.Weapon == null)
        {
            return character.GetStatValue(stat);
        }
        return character.GetTotalStatValue(stat, character.Weapon.EquipmentType);
    }

    /// <summary>
    /// Squares walked per move: GameSettings.BaseSquaresPerAction (4), plus Speed (up to 5),
    /// Reaction (up to 2) and Swashbuckler points (up to 2), plus Movement from gear.
    /// </summary>
    public static int GetSquaresPerAction(Character character)
    {
        return GameSettings.BaseSquaresPerAction
               + scaled(attribute(character, PlayerStat.Type.Speed), GameSettings.MaxSpeedSquaresPerAction)
               + scaled(attribute(character, PlayerStat.Type.Reaction), GameSettings.MaxReactionSquaresPerAction)
               + scaled(classPoints(character, Character.ClassType.Swashbuckler), GameSettings.MaxSwashSquaresPerAction)
               + summed(character, PlayerStat.Type.Movement);
    }

    /// <summary>
    /// Maximum health: GameSettings.BaseHealthMax (5), plus Constitution (up to 20), Grit (up to
    /// 10) and Butcher points (up to 10), plus Health from gear, plus Balancing.BossHealthBonus for
    /// a character that gets the boss health boost.
    /// </summary>
    public static int GetHealthMax(Character character)
    {
        int health = GameSettings.BaseHealthMax
                     + scaled(attribute(character, PlayerStat.Type.Constitution), GameSettings.MaxConstitutionHealthMax)
                     + scaled(attribute(character, PlayerStat.Type.Grit), GameSettings.MaxGritHealthMax)
                     + scaled(classPoints(character, Character.ClassType.Butcher), GameSettings.MaxButcherHealthMax)
                     + summed(character, PlayerStat.Type.Health) - character.GetStatValue(PlayerStat.Type.Health);

        if (character.GetsBossHealthBoost)
        {
            health += Balancing.BossHealthBonus;
        }

        return health;
    }

    /// <summary>
    /// A character's maximum health as above; any other entity's is its own HealthMax when it can
    /// be damaged, else 0.
    /// </summary>
    public static int GetHealthMax(IEntity entity)
    {
        if (entity is Character)
        {
            return GetHealthMax((Character)entity);
        }
        if (entity is IDamageable)
        {
            return ((IDamageable)entity).HealthMax;
        }
        return 0;
    }

    /// <summary>
    /// Points added to the protection of cover: Awareness (up to 10), Warden points (up to 10) and
    /// Deadeye points (up to 5), plus CoverEffectiveness from gear.
    /// </summary>
    public static int GetCoverEffectiveness(Character character)
    {
        return scaled(attribute(character, PlayerStat.Type.Awareness), GameSettings.MaxAwarenessCoverEffect)
               + scaled(classPoints(character, Character.ClassType.Warden), GameSettings.MaxWardenCoverEffect)
               + scaled(classPoints(character, Character.ClassType.Deadeye), GameSettings.MaxDeadeyeCoverEffect)
               + summed(character, PlayerStat.Type.CoverEffectiveness);
    }

    /// <summary>
    /// Sight range: GameSettings.MinVisibileRange (10), plus Awareness (up to 5), the points of a
    /// sniper class (ScourgeSniper, ButcherSniper or HazardSniper, up to 3), Saboteur points (up
    /// to 5) and Annihilator points (up to 3), plus VisibleRange from gear.
    /// </summary>
    public static float GetVisibleRange(Character character)
    {
        int sniperPoints = classPoints(character, Character.ClassType.ScourgeSniper)
                           + classPoints(character, Character.ClassType.ButcherSniper)
                           + classPoints(character, Character.ClassType.HazardSniper);

        return GameSettings.MinVisibileRange
               + scaled(attribute(character, PlayerStat.Type.Awareness), GameSettings.MaxAwarenessVisibility)
               + scaled(sniperPoints, GameSettings.MaxSniperVisibility)
               + scaled(classPoints(character, Character.ClassType.Saboteur), GameSettings.MaxSaboteurVisibility)
               + scaled(classPoints(character, Character.ClassType.Annihilator), GameSettings.MaxAnnihilatorVisibility)
               + summed(character, PlayerStat.Type.VisibleRange);
    }

    /// <summary>
    /// Hearing range: GameSettings.MinAudibleRange (5), plus Awareness (up to 3), Hazard points
    /// (up to 1), Scourge points (up to 2) and Annihilator points (up to 2).
    /// </summary>
    public static float GetAudibleRange(Character character)
    {
        return GameSettings.MinAudibleRange
               + scaled(attribute(character, PlayerStat.Type.Awareness), GameSettings.MaxAwarenessAudible)
               + scaled(classPoints(character, Character.ClassType.Hazard), GameSettings.MaxHazardAudible)
               + scaled(classPoints(character, Character.ClassType.Scourge), GameSettings.MaxScourgeAudible)
               + scaled(classPoints(character, Character.ClassType.Annihilator), GameSettings.MaxAnnihilatorAudible);
    }

    /// <summary>
    /// Chance in percent to dodge a hit: Reaction (up to 10), Awareness (up to 5), Grit (up to 5)
    /// and Soldier points (up to 5), plus Dodge from gear.
    /// </summary>
    public static int GetDodgeChance(Character character)
    {
        return scaled(attribute(character, PlayerStat.Type.Reaction), GameSettings.MaxReactionDodge)
               + scaled(attribute(character, PlayerStat.Type.Awareness), GameSettings.MaxAwarenessDodge)
               + scaled(attribute(character, PlayerStat.Type.Grit), GameSettings.MaxGritDodge)
               + scaled(classPoints(character, Character.ClassType.Soldier), GameSettings.MaxSoldierDodge)
               + summed(character, PlayerStat.Type.Dodge);
    }

    /// <summary>
    /// Hit chance modifier for shots taken on overwatch: GameSettings.BaseOverwatchPenalty (-15),
    /// made up by Reaction (up to 15, so Reaction 5 removes it), plus OverwatchPenalty from gear.
    /// </summary>
    public static int GetOverwatchPenalty(Character character)
    {
        return GameSettings.BaseOverwatchPenalty
               + scaled(attribute(character, PlayerStat.Type.Reaction), GameSettings.MaxReactionOverwatchAimBonus)
               + summed(character, PlayerStat.Type.OverwatchPenalty);
    }

    /// <summary>
    /// How many times one attack's damage lands: the shots fired, at least one. The attacker's
    /// Shots total counts when this is the weapon it holds (so its skills and the automatic-fire
    /// rules apply), else the weapon's own Shots; no weapon fires once.
    /// </summary>
    public static int GetShotDamageMultiplier(Weapon weapon, IEntity attacker)
    {
        if (weapon == null)
        {
            return 1;
        }
        if (attacker != null && attacker.Weapon == weapon)
        {
            return Mathf.Max(1, attacker.GetTotalStatValue(PlayerStat.Type.Shots));
        }
        return Mathf.Max(1, weapon.Shots);
    }

    /// <summary>
    /// Damage of one shot: the attacker's Attack less the defender's Armor, never below 0. An
    /// AreaDamage attacker brings its weapon's attack.
    /// </summary>
    public static int GetDamage(IEntity attacker, IEntity defender)
    {
        int armor = defender != null ? defender.Armor : 0;
        return Mathf.Max(0, attacker.Attack - armor);
    }

    /// <summary>
    /// How far a missed throw may land from its target: the thrower's Area stat times the chance
    /// of missing, rounded up, at least 1. Area 3 at a 50% chance gives 2.
    /// </summary>
    public static int GetGrenadeMissRadius(IEntity entity, int chanceToHit)
    {
        return Mathf.Max(1, Mathf.CeilToInt(entity.GetTotalStatValue(PlayerStat.Type.Area) * (100 - chanceToHit) / 100f));
    }

    /// <summary>
    /// Credits per unit of fuel: GameSettings.FuelOutUnitCost (15) when bought while out of fuel,
    /// else GameSettings.FuelUnitCost (10).
    /// </summary>
    public static int GetFuelUnitCost(bool isOutOfFuel)
    {
        return isOutOfFuel ? GameSettings.FuelOutUnitCost : GameSettings.FuelUnitCost;
    }

    /// <summary>
    /// Price of a piece of equipment: 100 credits per tier.
    /// </summary>
    public static int GetCost(Equipment equipment)
    {
        return equipment.Tier * CreditsPerTier;
    }

    /// <summary>
    /// Price of hiring a character: 100 credits per level.
    /// </summary>
    public static int GetCost(Character character)
    {
        return character.Level * CreditsPerLevel;
    }
}
