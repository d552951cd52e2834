using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// What the battle shows, through the layouts: the context panels over the characters, the turn
/// cards and the HUD's Player canvas and target cards, for a member of the new game's squad and a
/// raider gunner placed by ArenaManager.CreateCharacter on a 12x12 grid.
/// </summary>
public class BattleDisplayTests : IDisposable
{
    public BattleDisplayTests()
    {
        StartBattleWorld(true);
        new GameObject("Pool Manager").AddComponent<PoolManager>();
    }

    public void Dispose()
    {
        EndBattleWorld(new List<Action>());
    }

    /// <summary>
    /// Two squad members side by side and a raider gunner in its own pod far off, none in battle yet.
    /// </summary>
    private static List<Character> twoMembersAndAFarGunner()
    {
        List<Character> squad = GameState.Team.Take(2).Select((c, i) => ArenaManager.CreateCharacter(c,
            new Vector3(2.5f, 2.5f + 2 * i, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player)).ToList();
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(gunner, new Vector3(11.5f, 11.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });
        return squad;
    }

    private static List<Image> shown(Transform row)
    {
        return row.Cast<Transform>()
            .Where(t => t.GetComponent<CanvasGroup>() == null || t.GetComponent<CanvasGroup>().alpha > 0f)
            .Select(t => t.GetComponent<Image>()).ToList();
    }

    // On the squad member's turn its panel shows its health, ammo and moves and its weapon slot
    // (swapped by the Switch Weapon key), the target's panel its hit chance and the damage the shot
    // would do, the turn card its health, the HUD a card for the target.
    [Fact]
    public void SquadMembersTurnShowsItsStatsTheTargetsAndTheSlots()
    {
        GameObject hud = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/HUD"));
        Character player = ArenaManager.CreateCharacter(GameState.Team.First(),
            new Vector3(2.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(gunner, new Vector3(5.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });
        player.Stats.SetStatValue(PlayerStat.Type.Health, player.HealthMax - 2);

        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { player } });
        RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput);
        Host.Frames(5);

        Transform context = player.Object.transform.Find("Context");
        Assert.Equal(1f, context.GetComponent<CanvasGroup>().alpha);
        List<Image> dots = shown(context.Find("Health"));
        Assert.Equal(player.HealthMax, dots.Count);
        Assert.Equal(player.Health, dots.Count(d => d.color == GameColors.HealthDotFull));
        Assert.Equal(player.Weapon.AmmoCount, shown(context.Find("Ammo")).Count);

        // A reload (one move) refreshes the panel: every round ready, one of two moves left, and a
        // row for the status effect taken meanwhile.
        player.Weapon.AmmoLeft = 0;
        CharacterStatus poison = new CharacterStatus { Asset = AssetFinder.AllStatusEffects.First(a => a.Status == CharacterStatus.Effect.Poisoned) };
        player.ApplyStatusEffect(poison);
        InteractionAsset reload = ScriptableObject.CreateInstance<InteractionAsset>();
        reload.Type = Interaction.Reload;
        reload.ExecuteAction();
        RunUntil(() => player.MovesLeft == 1 && BattleManager.IsGettingPlayerInput, 300);
        Host.Frames(5);
        Assert.Equal(player.Weapon.AmmoCount, player.Weapon.AmmoLeft);
        Assert.Equal(player.Weapon.AmmoCount, shown(context.Find("Ammo")).Count(p => p.color != GameColors.disabledColor));
        List<Image> moves = shown(context.Find("Moves"));
        Assert.Equal(new[] { true, false }, moves.Select(p => p.color != GameColors.disabledColor));
        Assert.Equal(poison.NameDisplay, Assert.Single(context.Find("Buffs").Cast<Transform>()).Find("Name").GetComponent<TextMeshProUGUI>().text);

        Transform target = gunner.Object.transform.Find("Context");
        int chance = new HitChance { Attacker = player, Defender = gunner }.ChanceToHit;
        Assert.True(chance > 0);
        Assert.Equal(chance + "%", target.Find("Hit/Value").GetComponent<TextMeshProUGUI>().text);
        List<Image> targetDots = shown(target.Find("Health"));
        int blinking = targetDots.Count(d => DG.Tweening.DOTween.IsTweening(d));
        Assert.InRange(blinking, 1, gunner.Health);
        Assert.Equal(gunner.Health, blinking + targetDots.Count(d => d.color == GameColors.HealthDotFull && !DG.Tweening.DOTween.IsTweening(d)));

        Assert.Contains(hud.transform.Find("Queue").GetComponentsInChildren<Slider>(), s => (int)s.value == player.Health && (int)s.maxValue == player.HealthMax);
        Image card = shown(hud.transform.Find("Targets")).Count == 1 ? hud.transform.Find("Targets").GetChild(0).Find("Icon").GetComponent<Image>() : null;
        Assert.Equal(chance >= 65 ? GameColors.Yellow : GameColors.Red, card.color);

        Transform primary = context.Find("Primary"), secondary = context.Find("Secondary");
        Func<Transform, Transform> weapon = slot => slot.Cast<Transform>().First(t => t.GetComponent<AmmoGrid>() != null);
        Assert.Equal(1f, weapon(primary).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(player.Weapon.AmmoCount, shown(weapon(primary).Find("Ammo")).Count);
        GameState.CurrentMission = new Mission();
        Host.Press("Switch Weapon");
        Host.Frames(2);
        Assert.Equal(0f, weapon(primary).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, weapon(secondary).GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Host.Exceptions);
    }

    // Each squad member's panel holds its own weapon and item slots: on the second member's turn they show
    // its ammo, and the Switch Weapon key swaps its slots alone.
    [Fact]
    public void EachSquadMembersTurnShowsItsOwnSlotsAndSwitchWeaponSwapsThem()
    {
        List<Character> squad = twoMembersAndAFarGunner();
        squad.ForEach(c => c.Weapon.AmmoLeft = squad.IndexOf(c) + 1);
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = squad });
        Func<Character, string, Transform> weapon = (c, slot) => c.Object.transform.Find("Context/" + slot).Cast<Transform>().First(t => t.GetComponent<AmmoGrid>() != null);
        RunUntil(() => BattleManager.IsPlayerControlledTurn() && BattleManager.IsGettingPlayerInput);
        Character first = BattleManager.CurrentAttacker, second = squad.Single(c => c != first);
        Events.instance.Raise(new ChooseEndTurnEvent { Character = first });
        RunUntil(() => BattleManager.IsTurn(second) && BattleManager.IsGettingPlayerInput);
        Host.Frames(5);

        Assert.Equal(1f, weapon(second, "Primary").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(second.Weapon.AmmoLeft, shown(weapon(second, "Primary").Find("Ammo")).Count(p => p.color != GameColors.disabledColor));
        GameState.CurrentMission = new Mission();
        Host.Press("Switch Weapon");
        Host.Frames(2);
        Assert.Equal(0f, weapon(second, "Primary").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, weapon(second, "Secondary").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, weapon(first, "Primary").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Host.Exceptions);
    }

    // The moves pips over the squad member whose turn it is show its moves from the turn's start: on the
    // battle's first turn, and on the turn of the member deferred to.
    [Fact]
    public void MovesPipsShowTheTurnsMovesOnTheFirstTurnAndAfterADefer()
    {
        List<Character> squad = twoMembersAndAFarGunner();
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = squad });
        Func<Character, List<bool>> pips = c => shown(c.Object.transform.Find("Context/Moves")).Select(p => p.color != GameColors.disabledColor).ToList();
        RunUntil(() => BattleManager.IsPlayerControlledTurn() && BattleManager.IsGettingPlayerInput);
        Host.Frames(5);
        Character first = BattleManager.CurrentAttacker, second = squad.Single(c => c != first);
        Assert.Equal(new[] { true, true }, pips(first));

        Events.instance.Raise(new DeferTurnEvent { Character = first });
        RunUntil(() => BattleManager.IsTurn(second) && BattleManager.IsGettingPlayerInput);
        Host.Frames(5);
        Assert.Equal(2, second.MovesLeft);
        Assert.Equal(new[] { true, true }, pips(second));
        Assert.Empty(Host.Exceptions);
    }

    // A planned path's end and start markers take its line's colour for the moves it would use.
    [Fact]
    public void APlannedPathsMarkersTakeTheColourOfItsLine()
    {
        Character player = twoMembersAndAFarGunner()[0];
        Events.instance.Raise(new DrawPathEvent { Character = player, Origin = player.Position,
            Path = new List<Vector3> { player.Position, player.Position + Vector3.right, player.Position + 2 * Vector3.right } });

        Transform path = player.Object.transform.Find("Path");
        Color line = path.GetComponent<LineRenderer>().startColor;
        Assert.NotEqual(Color.white, line);
        Assert.Equal(line, path.Find("Point").GetComponent<SpriteRenderer>().color);
        Assert.Equal(line, path.Find("Origin").GetComponent<SpriteRenderer>().color);
        Assert.Empty(Host.Exceptions);
    }

    // An area attack shown where the cursor points (as PlayerInput raises it with an area weapon)
    // puts the arena's area marker there, showing the hit chance; a click there reaches the marker and
    // chooses the attack.
    [Fact]
    public void AreaAttackShownPutsTheMarkerThereWithTheHitChance()
    {
        GameObject cursor = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Arena").transform.Find("Cursor").gameObject);
        Character player = ArenaManager.CreateCharacter(GameState.Team.First(),
            new Vector3(2.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
        player.ReplaceItem(Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.ID == "cannon-t1"), player.Gender), (IEquipment)player.Weapon);
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(gunner, new Vector3(6.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { player } });
        RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput);
        List<ChooseAttackEvent> chosen = new List<ChooseAttackEvent>();
        Events.EventDelegate<ChooseAttackEvent> listener = e => chosen.Add(e);
        Events.instance.AddListener(listener);
        player.IsSelectingArea = true;

        Vector3 location = new Vector3(6.5f, 3.5f, 0f);
        Events.instance.Raise(new AreaAttackDisplayEvent { Character = player, Location = location });
        Host.Frames(2);

        Transform marker = cursor.transform.Find("Area Selection");
        Assert.True(marker.gameObject.activeInHierarchy);
        Assert.Equal(location, marker.position);
        int chance = new HitChance { Attacker = player, DefendLocation = location }.ChanceToHit;
        Assert.True(chance > 0);
        Assert.Equal(chance + "%", marker.Find("Context/Value").GetComponent<TextMeshProUGUI>().text);
        Click(Physics2D.OverlapPointAll(location).Single().gameObject);
        Events.instance.RemoveListener(listener);
        Assert.Equal(location, Assert.Single(chosen).TargetLocation);
        Assert.Empty(Host.Exceptions);
    }
}
