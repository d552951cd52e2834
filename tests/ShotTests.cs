using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameEvents;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Shots in the arena, on the 12x12 grid of the battle tests: a weapon's shot and a thrown item
/// fly from the shooter to the target through their projectile prefabs, and the damage comes when
/// they land; the characters' objects draw their layers. The squad member is a level-0 recruit (revolver) made sure to hit; the raider gunner
/// stands three cells east.
/// </summary>
public class ShotTests : IDisposable
{
    private readonly List<Action> cleanup = new List<Action>();
    private readonly Character player;
    private readonly Character gunner;

    public ShotTests()
    {
        StartBattleWorld(true);

        player = ArenaManager.CreateCharacter(new CharacterAssembly { Level = 0 }.GetPlayerCharacter(), new Vector3(2.5f, 2.5f, 0f),
            Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
        player.Stats.SetStatValue(PlayerStat.Type.HitChance, 100);
        player.clearCache();
        CharacterAsset asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner");
        gunner = ArenaManager.CreateCharacter(new CharacterAssembly { Asset = asset }.GetEnemyCharacter(), new Vector3(5.5f, 2.5f, 0f),
            Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });

        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { player } });
        Host.Frames(3);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
    }

    public void Dispose()
    {
        EndBattleWorld(cleanup);
    }

    /// <summary>
    /// The health the gunner is left with when each impact lands, or -1 when the impact did not
    /// hit it.
    /// </summary>
    private List<int> recordImpacts()
    {
        List<int> impacts = new List<int>();
        Events.EventDelegate<DamageImpactEvent> onImpact = e => impacts.Add(e.DamageEvent.IsDamaged(gunner) ? gunner.Health : -1);
        Events.instance.AddListener(onImpact);
        cleanup.Add(() => Events.instance.RemoveListener(onImpact));
        return impacts;
    }

    // The character's object draws one layer (CharacterLayers' animator for its type) per worn part
    // with sprites, the last in the layer order first.
    [Fact]
    public void CharacterDrawsALayerPerPartWithSprites()
    {
        EquipmentType[] order = CharacterUtils.GetCharacterLayerOrder();
        IEnumerable<EquipmentType> expected = player.Parts.Where(p => !string.IsNullOrEmpty(p.SpriteID)).Select(p => p.Type).Distinct()
            .OrderByDescending(t => Array.IndexOf(order, t));
        Dictionary<EquipmentType, Animator> animators = (Dictionary<EquipmentType, Animator>)typeof(CharacterLayers)
            .GetField("animators", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player.Object.GetComponent<CharacterLayers>());

        List<EquipmentType> layers = player.Object.transform.Find("animators").Cast<Transform>()
            .Select(t => animators.Single(a => a.Value.transform == t).Key).ToList();

        Assert.NotEmpty(layers);
        Assert.Equal(expected, layers);
    }

    // The weapon's shot (its AmmoPrefab) flies to the target; the hit lands with the impact,
    // which leaves blood.
    [Fact]
    public void WeaponShotFliesToTheTargetAndHitsWhenItLands()
    {
        List<int> impacts = recordImpacts();
        int health = gunner.Health;

        Events.instance.Raise(new ChooseAttackEvent { Attacker = player, Target = gunner, TargetLocation = gunner.Position });

        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ProjectilePath>() != null));
        Assert.Empty(impacts);
        Assert.True(RunUntil(() => !BattleManager.IsTurn(player)));
        Assert.Equal(new[] { health - 1 }, impacts);
        Assert.Equal(health - 1, gunner.Health);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ProjectilePath>());
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BloodDrops>() != null, 60));
        Assert.Empty(Host.Exceptions);
    }

    // A thrown item (its Prefab) flies to the spot, and its blast hurts those around it.
    [Fact]
    public void ThrownItemFliesToTheSpotAndItsBlastHits()
    {
        UsableItem grenade = (UsableItem)Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.ID == "grenade-t1"), player.Gender);
        player.AddDefaultEquipment(grenade);
        grenade.Reset();
        List<int> impacts = recordImpacts();
        int health = gunner.Health;

        Events.instance.Raise(new ToggleAreaAttackEvent { Character = player, Equipment = grenade, SelectArea = true });
        Events.instance.Raise(new ChooseAttackEvent { Attacker = player, TargetLocation = gunner.Position });

        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<Projectile>() != null));
        Assert.True(RunUntil(() => !BattleManager.IsTurn(player)));
        Assert.Single(impacts);
        Assert.True(impacts[0] < health);
        Assert.Equal(impacts[0], gunner.Health);
        Assert.Empty(Host.Exceptions);
    }
}
