using UnityEngine;
using Xunit;

/// <summary>
/// The rules of Move, HitChance and StatCalculator as their callers use them.
/// </summary>
public class ModelTests
{
    public ModelTests()
    {
        TestEnvironment.Init();
    }

    static Character character()
    {
        var c = new Character();
        c.SetStatValue(PlayerStat.Type.Health, 5);
        return c;
    }

    static Character placed(Vector3 position)
    {
        var c = character();
        var go = new GameObject();
        go.transform.position = position;
        c.Object = go;
        return c;
    }

    static T equip<T>(Character c, EquipmentType type, Stats stats) where T : Equipment, new()
    {
        var asset = ScriptableObject.CreateInstance<EquipmentAsset>();
        asset.Type = type;
        asset.Stats = stats;
        var item = new T { Asset = asset };
        c.ReplaceItem(item);
        return item;
    }

    // Move

    [Fact]
    public void StepsToMovesCountsEveryStartedSquaresPerAction()
    {
        var c = character();
        Assert.Equal(4, c.SquaresPerAction);
        Assert.Equal(1, Move.StepsToMoves(c, 4));
        Assert.Equal(2, Move.StepsToMoves(c, 5));
    }

    [Fact]
    public void TurnActionTakesAllMovesLeft()
    {
        var c = character();
        c.SetStatValue(PlayerStat.Type.MovesLeft, 2);
        var move = new Move { Type = MoveType.Attack, ActionType = Move.Action.Turn, Mover = c };
        Assert.Equal(2, move.RequiredMoves);
    }

    [Fact]
    public void MoveIsValidOnlyWhenItsCostFitsTheMovesLeft()
    {
        var c = character();
        c.IsInBattle = true;
        c.SetStatValue(PlayerStat.Type.MovesLeft, 2);
        Assert.True(new Move { Type = MoveType.Walk, Mover = c, Target = new Vector3(8, 0, 0) }.IsValid);
        Assert.False(new Move { Type = MoveType.Walk, Mover = c, Target = new Vector3(9, 0, 0) }.IsValid);
    }

    [Fact]
    public void AttackOutOfRangeIsInvalidAndSaysSo()
    {
        var c = placed(Vector3.zero);
        c.IsInBattle = true;
        c.SetStatValue(PlayerStat.Type.MovesLeft, 2);
        var weapon = equip<Weapon>(c, EquipmentType.Weapon, new Stats { HitChance = 70, Range = 5 });
        weapon.AmmoLeft = 1;
        var far = new Move { Type = MoveType.Attack, Mover = c, TargetCharacter = placed(new Vector3(6, 0, 0)) };
        var near = new Move { Type = MoveType.Attack, Mover = c, TargetCharacter = placed(new Vector3(4, 0, 0)) };
        Assert.True(far.OutOfRange);
        Assert.False(far.IsValid);
        Assert.True(near.IsValid);
    }

    [Fact]
    public void ThrowIsInvalidOnceTheItemsUsesAreSpent()
    {
        var c = placed(Vector3.zero);
        c.IsInBattle = true;
        c.SetStatValue(PlayerStat.Type.MovesLeft, 2);
        var grenade = equip<UsableItem>(c, EquipmentType.Usable, new Stats { HitChance = 70, Range = 6, Area = 1, Uses = 1 });
        c.WeaponType = EquipmentType.Usable;
        grenade.Reset();
        var throwAt = new Move { Type = MoveType.Attack, Mover = c, Target = new Vector3(3, 0, 0) };
        Assert.True(throwAt.IsValid);
        grenade.Use();
        Assert.False(throwAt.IsValid);
    }

    // HitChance

    [Fact]
    public void ChanceToHitStartsFromTheAttackersHitChanceStat()
    {
        var attacker = placed(Vector3.zero);
        equip<Weapon>(attacker, EquipmentType.Weapon, new Stats { HitChance = 70, Range = 10 });
        Assert.Equal(70, new HitChance { Attacker = attacker, Defender = placed(new Vector3(3, 0, 0)) }.ChanceToHit);
    }

    [Fact]
    public void DefendingTargetLowersTheChanceBy40()
    {
        var attacker = placed(Vector3.zero);
        equip<Weapon>(attacker, EquipmentType.Weapon, new Stats { HitChance = 70, Range = 10 });
        var defender = placed(new Vector3(3, 0, 0));
        defender.IsDefending = true;
        Assert.Equal(30, new HitChance { Attacker = attacker, Defender = defender }.ChanceToHit);
    }

    [Fact]
    public void TargetBeyondRangeCannotBeHit()
    {
        var attacker = placed(Vector3.zero);
        equip<Weapon>(attacker, EquipmentType.Weapon, new Stats { HitChance = 70, Range = 5 });
        var hit = new HitChance { Attacker = attacker, DefendLocation = new Vector3(6, 0, 0) };
        Assert.True(hit.OutOfRange);
        Assert.Equal(0, hit.ChanceToHit);
    }

    [Fact]
    public void ChanceIsKeptBetween0And100()
    {
        var attacker = placed(Vector3.zero);
        equip<Weapon>(attacker, EquipmentType.Weapon, new Stats { HitChance = 150, Range = 10 });
        Assert.Equal(100, new HitChance { Attacker = attacker, DefendLocation = new Vector3(1, 0, 0) }.ChanceToHit);
    }

    [Fact]
    public void QualityColorFollowsTheGoodAndBadShotThresholds()
    {
        Color color(int chance)
        {
            var attacker = placed(Vector3.zero);
            equip<Weapon>(attacker, EquipmentType.Weapon, new Stats { HitChance = chance, Range = 10 });
            return new HitChance { Attacker = attacker, DefendLocation = new Vector3(1, 0, 0) }.QualityColor;
        }
        Assert.Equal(GameColors.Yellow, color(65));
        Assert.Equal(GameColors.Orange, color(50));
        Assert.Equal(GameColors.Red, color(34));
    }

    // StatCalculator

    [Fact]
    public void HealthMaxAddsConstitutionAndGritShares()
    {
        var c = character();
        c.SetStatValue(PlayerStat.Type.Constitution, 3);
        c.SetStatValue(PlayerStat.Type.Grit, 5);
        Assert.Equal(5 + 12 + 10, StatCalculator.GetHealthMax(c));
    }

    [Fact]
    public void OverwatchPenaltyIsMadeUpByReaction()
    {
        var c = character();
        Assert.Equal(-15, StatCalculator.GetOverwatchPenalty(c));
        c.SetStatValue(PlayerStat.Type.Reaction, 5);
        Assert.Equal(0, StatCalculator.GetOverwatchPenalty(c));
    }

    [Fact]
    public void FuelCostsMoreWhenOutOfFuel()
    {
        Assert.Equal(15, StatCalculator.GetFuelUnitCost(true));
        Assert.Equal(10, StatCalculator.GetFuelUnitCost(false));
    }

    [Fact]
    public void DamageIsAttackLessArmorNeverBelowZero()
    {
        var thrower = character();
        var grenade = equip<UsableItem>(thrower, EquipmentType.Usable, new Stats { Attack = 5, Area = 2 });
        var blast = new AreaDamage { Attacker = thrower, Weapon = grenade };

        var defender = character();
        equip<Weapon>(defender, EquipmentType.Weapon, new Stats());
        var armor = equip<Equipment>(defender, EquipmentType.Armor, new Stats { Armor = 2 });
        Assert.Equal(3, StatCalculator.GetDamage(blast, defender));

        defender.RemoveItem(armor);
        equip<Equipment>(defender, EquipmentType.Armor, new Stats { Armor = 7 });
        Assert.Equal(0, StatCalculator.GetDamage(blast, defender));
    }

    [Fact]
    public void ShotMultiplierIsTheShotsFiredAndAtLeastOne()
    {
        var c = character();
        var weapon = equip<Weapon>(c, EquipmentType.Weapon, new Stats { Shots = 3 });
        Assert.Equal(3, StatCalculator.GetShotDamageMultiplier(weapon, c));
        Assert.Equal(1, StatCalculator.GetShotDamageMultiplier(null, c));
    }

    [Fact]
    public void GrenadeMissRadiusGrowsWithTheChanceToMiss()
    {
        var c = character();
        equip<Weapon>(c, EquipmentType.Weapon, new Stats { Area = 3 });
        Assert.Equal(2, StatCalculator.GetGrenadeMissRadius(c, 50));
        Assert.Equal(1, StatCalculator.GetGrenadeMissRadius(c, 100));
    }
}
