/*
 * Drives whole battle turns through the game's own events and checks what they leave behind in
 * health, ammunition, moves, turn order and alert level. Each test places characters with recruit
 * and enemy, starts the battle with startBattle, and mostly waits with RunUntil until the player
 * is asked for input. It then raises a choice event, or runs an interaction through execute, and
 * waits again for the outcome. Recorders made by Record take the cleanup list, which Dispose hands
 * to EndBattleWorld together with the world teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using Pathfinding;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The battle on a 12x12 scanned grid (cells 1 unit, centres on half units), with characters made
/// from the shipped data by CharacterAssembly and placed by ArenaManager.CreateCharacter, and the
/// battle started by StartBattleEvent and JoinBattleEvent as the mission managers raise them.
/// Squad members are level-0 recruits (revolver: 70% to hit, range 6, 6 rounds, 2 attack; vest:
/// armour 1); the enemy gunner has 60% to hit, a revolver and a vest, and sees 7 units at low
/// alert.
/// </summary>
public class BattleTests : IDisposable
{
    /// <summary>
    /// Teardown actions gathered during a test: the recorders add theirs, and a test may add its
    /// own, as the dispersing test does to clear the mission again.
    /// </summary>
    private readonly List<Action> cleanup = new List<Action>();

    public BattleTests()
    {
        // xUnit builds a new instance for every test, so each test starts its own battle world
        // here and ends it in Dispose.
        TestEnvironment.StartBattleWorld(false);
    }

    public void Dispose()
    {
        TestEnvironment.EndBattleWorld(cleanup);
    }

    /// <summary>
    /// Builds a level-0 player character from the shipped data and places it at (x, y) with the
    /// player prefab and tag; it only joins the battle when passed to startBattle.
    /// </summary>
    private static Character recruit(float x, float y)
    {
        Character character = new CharacterAssembly { Level = 0 }.GetPlayerCharacter();
        return ArenaManager.CreateCharacter(character, new Vector3(x, y, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
    }

    private static Character enemy(string id, float x, float y, string prefab = "enemy", string tag = Tags.enemy)
    {
        // First throws if no shipped character has this ID.
        CharacterAsset asset = AssetFinder.AllCharacters.First(a => a.ID == id);
        Character character = new CharacterAssembly { Asset = asset }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(character, new Vector3(x, y, 0f), Resources.Load<GameObject>("Prefabs/Battle/" + prefab), tag);
        // Every enemy made here is a pod of its own, so several enemies are never grouped by this
        // helper.
        ArenaManager.AddPod(new List<Character> { character });
        return character;
    }

    /// <summary>
    /// Starts the battle, then joins the given characters as one pod in the order given, and runs
    /// three frames before the test goes on.
    /// </summary>
    private static void startBattle(params Character[] squad)
    {
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = squad.ToList() });
        Host.Frames(3);
    }

    private static void sure(Character attacker)
    {
        // A hit chance of 100 takes away the 70% or 60% roll, so every attack by this character
        // hits and the expected damage is fixed.
        attacker.Stats.SetStatValue(PlayerStat.Type.HitChance, 100);
        attacker.clearCache();
    }

    private static Move walk(Character mover, Vector3 to)
    {
        Path path = null;
        // The path comes from the search's callback, and the returned Move carries whatever path
        // that callback stored by the time StartPath returns; the tests read RequiredMoves from it
        // straight away.
        AstarPath.StartPath(ABPath.Construct(mover.Position, to, p => path = p));
        return new Move { Type = MoveType.Walk, Mover = mover, Target = to, Path = path };
    }

    private static void execute(Interaction type)
    {
        // A fresh interaction of the given type, run without any button; it acts for whichever
        // character ExecuteAction picks.
        InteractionAsset interaction = ScriptableObject.CreateInstance<InteractionAsset>();
        interaction.Type = type;
        interaction.ExecuteAction();
    }

    // The player's attack, from its Choose event to the target's health.
    [Fact]
    public void PlayerAttackChosenOnTheTargetLowersItsHealth()
    {
        Character player = recruit(2.5f, 2.5f);
        // Three units from the player, within the revolver's range of 6.
        Character gunner = enemy("enemy_raider_gunner", 5.5f, 2.5f);
        sure(player);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        int health = gunner.Health;

        Events.instance.Raise(new ChooseAttackEvent { Attacker = player, Target = gunner, TargetLocation = gunner.Position });

        Assert.True(RunUntil(() => !BattleManager.IsTurn(player)));
        // The recruit's attack of 2 must take exactly one point of health from the gunner.
        Assert.Equal(health - 1, gunner.Health);
        // One of the six rounds is spent.
        Assert.Equal(5, player.Weapon.AmmoLeft);
        Assert.Empty(Host.Exceptions);
    }

    // A usable's button lists its stats.
    [Fact]
    public void AUsablesButtonShowsItsStats()
    {
        Character player = recruit(2.5f, 2.5f);
        enemy("enemy_raider_gunner", 8.5f, 2.5f);
        sure(player);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // The first skill that is both active and self-targeted serves as the usable; it is also
        // read as IStats to check the figures shown.
        IUsable item = (IUsable)Utils.CreateSkillInstance(AssetFinder.AllSkills.First(s => s.Active && s.Self));
        IStats stats = (IStats)item;
        GameObject button = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/usable_button"));
        // One frame passes between making the button and giving it the usable.
        Host.Frames(1);

        button.GetComponent<UsableConfirmUI>().SetUsableItem(item);

        StatDisplay[] rows = button.transform.Find("Stats").GetComponentsInChildren<StatDisplay>();
        Assert.NotEmpty(rows);
        // Only stats with a non-zero value may get a row, and each row must show the same total
        // display value the item reports.
        Assert.All(rows, r => Assert.NotEqual(0, stats.GetStatValue(r.Stat)));
        Assert.All(rows, r => Assert.Equal(stats.GetTotalStatDisplayValue(r.Stat), r.CurrentValue));
        Assert.Empty(Host.Exceptions);
    }

    // An enemy's turn chooses a move and carries it out.
    [Fact]
    public void EnemyTurnWalksIntoRangeAndShoots()
    {
        Character player = recruit(1.5f, 1.5f);
        // Seven units from the player, beyond a revolver's range of 6, so the gunner has to walk
        // before it can shoot.
        Character gunner = enemy("enemy_raider_gunner", 8.5f, 1.5f);
        startBattle(player);
        // The gunner was never passed to JoinBattleEvent, yet it is already in battle three frames
        // after the start.
        Assert.True(gunner.IsInBattle);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // Recorded once the player's input is awaited, so only moves made from here on are listed.
        List<MoveReadyEvent> moves = Record<MoveReadyEvent>(cleanup);

        execute(Interaction.EndTurn);

        Assert.True(RunUntil(() => BattleManager.IsTurn(gunner)));
        Assert.True(RunUntil(() => !BattleManager.IsTurn(gunner)));
        // Of all recorded moves, the gunner's must be exactly a walk followed by an attack.
        Assert.Equal(new[] { MoveType.Walk, MoveType.Attack }, moves.Where(m => m.Character == gunner).Select(m => m.Move.Type));
        Assert.True(Vector3.Distance(gunner.Position, player.Position) <= gunner.Range);
        // AmmoCount is the full magazine; the one shot leaves one round less.
        Assert.Equal(gunner.Weapon.AmmoCount - 1, gunner.Weapon.AmmoLeft);
        Assert.Empty(Host.Exceptions);
    }

    // Enemies spotting the squad raise the alert, and the alert level manager announces it.
    [Fact]
    public void EnemySpottingTheSquadRaisesTheAlertLevel()
    {
        new GameObject("Alert Level Manager").AddComponent<AlertLevelManager>();
        Character player = recruit(1.5f, 1.5f);
        // Five units from the player, inside the gunner's sight of 7 at low alert.
        Character gunner = enemy("enemy_raider_gunner", 6.5f, 1.5f);
        List<AlertLevelChangedEvent> changes = Record<AlertLevelChangedEvent>(cleanup);

        startBattle(player);

        Assert.True(RunUntil(() => AlertLevelManager.currentLevel == AlertLevel.Medium, 180));
        Assert.True(gunner.IsInBattle);
        // The last announced change must also be Medium, so the manager raised
        // AlertLevelChangedEvent for the rise.
        Assert.Equal(AlertLevel.Medium, changes.Last().AlertLevel);
    }

    [Fact]
    public void TurretAlarmRaisesTheAlertToHighAndActivatesTheTurret()
    {
        // A 2D box on the WallCollision layer at (1.5, 4.5), on the column between the shooter at
        // y 1.5 and the turret at y 6.5.
        GameObject wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("WallCollision") };
        wall.transform.position = new Vector3(1.5f, 4.5f, 0f);
        wall.AddComponent<BoxCollider2D>();
        Character shooter = recruit(1.5f, 1.5f);
        Character watcher = recruit(9.5f, 9.5f);
        Character gunner = enemy("enemy_raider_gunner", 4.5f, 1.5f);
        Character turret = enemy("enemy_turret_light", 1.5f, 6.5f, "turret", Tags.turret);
        sure(shooter);
        startBattle(shooter, watcher);
        // Before any shot the turret is visible but not yet in the battle.
        Assert.True(turret.IsVisible);
        Assert.False(turret.IsInBattle);
        Assert.True(RunUntil(() => BattleManager.IsTurn(shooter) && BattleManager.IsGettingPlayerInput));

        // Only the gunner is attacked; the turret must join without ever being targeted.
        Events.instance.Raise(new ChooseAttackEvent { Attacker = shooter, Target = gunner, TargetLocation = gunner.Position });

        Assert.True(RunUntil(() => turret.IsInBattle, 120));
        Assert.Equal(AlertLevel.High, BattleManager.AlertLevel);
    }

    [Fact]
    public void TurnOrderFollowsInitiativeThenJoiningOrder()
    {
        Character first = recruit(1.5f, 1.5f);
        Character second = recruit(1.5f, 3.5f);
        Character gunner = enemy("enemy_raider_gunner", 5.5f, 1.5f);
        Character turret = enemy("enemy_turret_light", 5.5f, 3.5f, "turret", Tags.turret);

        // Raised directly instead of through startBattle so that two pods join in a chosen order,
        // enemies first and each pod listed in reverse.
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { turret, gunner } });
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { second, first } });
        Host.Frames(3);

        // The squad comes ahead of the enemies although it joined later and keeps its listed
        // order, second before first, while the enemy pod listed turret first comes out gunner
        // first.
        Assert.Equal(new[] { second, first, gunner, turret }, BattleManager.ParticipantsQueue);
        Assert.Equal(second, BattleManager.CurrentAttacker);
    }

    [Fact]
    public void WalkBeyondTheMovesLeftIsRefused()
    {
        // Opposite corners, so the enemy is far away from the walk.
        Character player = recruit(0.5f, 0.5f);
        enemy("enemy_raider_gunner", 11.5f, 11.5f);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // From x 0.5 to 9.5 along the bottom row, nine cells: the path needs 3 moves while the
        // recruit has 2.
        Move tooFar = walk(player, new Vector3(9.5f, 0.5f, 0f));
        Assert.Equal(3, tooFar.RequiredMoves);

        Events.instance.Raise(new MoveReadyEvent { Character = player, Move = tooFar });
        // Sixty frames give the move time to start; the recruit must stay put and keep both moves
        // and the turn.
        Host.Frames(60);

        Assert.Equal(new Vector3(0.5f, 0.5f, 0f), player.Position);
        Assert.Equal(2, player.MovesLeft);
        Assert.True(BattleManager.IsTurn(player));
    }

    [Fact]
    public void AttackWithoutAmmoIsRefused()
    {
        Character player = recruit(2.5f, 2.5f);
        Character gunner = enemy("enemy_raider_gunner", 5.5f, 2.5f);
        sure(player);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // Emptied after the turn has begun, so the attack is judged with no rounds left.
        player.Weapon.AmmoLeft = 0;
        List<DamageEvent> damage = Record<DamageEvent>(cleanup);

        Events.instance.Raise(new ChooseAttackEvent { Attacker = player, Target = gunner, TargetLocation = gunner.Position });
        Host.Frames(30);

        Assert.Empty(damage);
        Assert.Equal(gunner.HealthMax, gunner.Health);
        // The refused attack costs no move, and the turn stays with the player.
        Assert.Equal(2, player.MovesLeft);
        Assert.True(BattleManager.IsTurn(player));
    }

    [Fact]
    public void ReloadFillsTheMagazineForOneMove()
    {
        Character player = recruit(2.5f, 2.5f);
        enemy("enemy_raider_gunner", 11.5f, 11.5f);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // Two of six rounds left; the reload must bring the magazine back to 6 and use one of the
        // two moves.
        player.Weapon.AmmoLeft = 2;

        execute(Interaction.Reload);

        Assert.True(RunUntil(() => player.Weapon.AmmoLeft == 6, 60));
        Assert.Equal(1, player.MovesLeft);
    }

    [Fact]
    public void OverwatchFiresOnAMoveInSightAndStopsIt()
    {
        Character player = recruit(1.5f, 5.5f);
        Character gunner = enemy("enemy_raider_gunner", 8.5f, 5.5f);
        startBattle(player);
        Assert.True(gunner.IsInBattle);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // Set directly on the gunner rather than earned on its own turn.
        gunner.Overwatch = true;
        List<DamageEvent> shots = Record<DamageEvent>(cleanup);

        // A walk from x 1.5 toward 7.5, straight at the gunner at 8.5 on the same row.
        Events.instance.Raise(new MoveReadyEvent { Character = player, Move = walk(player, new Vector3(7.5f, 5.5f, 0f)) });

        Assert.True(RunUntil(() => shots.Count > 0, 300));
        Assert.Equal(gunner, shots[0].Attacker);
        Assert.Equal(player, shots[0].Target);
        // One of six rounds spent, and overwatch is used up by that shot.
        Assert.Equal(5, gunner.Weapon.AmmoLeft);
        Assert.False(gunner.Overwatch);
        Assert.True(RunUntil(() => !player.IsMoving, 300));
        // The walk stopped after one cell, at x 2.5, far short of 7.5.
        Assert.Equal(new Vector3(2.5f, 5.5f, 0f), player.Position);
    }

    // The overwatch shot is an attack: its shot (the weapon's ammo prefab) flies to the walker, and the hit
    // lands with the impact, which leaves blood; the walker is asked for its next move only then.
    [Fact]
    public void OverwatchShotFliesToTheWalkerAndHitsWithTheImpact()
    {
        Character player = recruit(1.5f, 5.5f);
        Character gunner = enemy("enemy_raider_gunner", 8.5f, 5.5f);
        // A sure hit, so the impact must carry damage to the player.
        sure(gunner);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        gunner.Overwatch = true;
        List<DamageImpactEvent> impacts = Record<DamageImpactEvent>(cleanup);

        Events.instance.Raise(new MoveReadyEvent { Character = player, Move = walk(player, new Vector3(7.5f, 5.5f, 0f)) });
        // Recorded only after the walk is raised, so just the requests for a later move are
        // counted.
        List<StartMoveEvent> asked = Record<StartMoveEvent>(cleanup);

        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ProjectilePath>() != null, 300));
        // While the projectile exists nothing has hit yet: the damage waits for the shot to
        // arrive.
        Assert.Empty(impacts);
        // Waits for whichever comes first; asked must still be empty, so the impact came before
        // the walker was asked for anything.
        Assert.True(RunUntil(() => impacts.Count > 0 || asked.Count > 0, 300));
        Assert.Empty(asked);
        Assert.Same(gunner, impacts[0].DamageEvent.Attacker);
        Assert.True(impacts[0].DamageEvent.IsDamaged(player));
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BloodDrops>() != null, 60));
    }

    // An action by the pointer: a click on its button selects it, a click on its confirm runs it. The
    // button is made before the battle (as the HUD's are), when no one can act yet.
    [Fact]
    public void AnActionButtonSelectedThenConfirmedByThePointerRunsTheAction()
    {
        GameObject button = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/action_button"));
        // The defend interaction is given to the button by message, before any character or battle
        // exists.
        button.SendMessage("SetInteraction", Resources.Load<InteractionAsset>("Interactions/defend"));
        Character player = recruit(1.5f, 1.5f);
        enemy("enemy_raider_gunner", 11.5f, 11.5f);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        Host.Step();
        List<ChooseDefendEvent> chosen = TestEnvironment.Record<ChooseDefendEvent>(cleanup);

        TestEnvironment.Click(button);
        Assert.True(button.GetComponent<InteractionsButton>().Selected);
        Assert.Empty(chosen);
        TestEnvironment.Click(button.transform.Find("Confirm").gameObject);
        // Single requires exactly one ChooseDefendEvent, made for the player whose turn it is.
        Assert.Same(player, chosen.Single().Character);
    }

    [Fact]
    public void DeferHandsTheTurnToTheNextSquadMember()
    {
        Character first = recruit(1.5f, 1.5f);
        Character second = recruit(1.5f, 3.5f);
        enemy("enemy_raider_gunner", 11.5f, 11.5f);
        startBattle(first, second);
        Assert.True(RunUntil(() => BattleManager.IsTurn(first) && BattleManager.IsGettingPlayerInput));
        // Deferring is allowed here because a second squad member is still to act.
        Assert.True(BattleManager.CanDefer);

        execute(Interaction.Defer);

        Assert.True(RunUntil(() => BattleManager.IsTurn(second), 60));
        // First is moved behind second in the queue and is marked as deferring.
        Assert.Equal(new[] { second, first }, BattleManager.ParticipantsQueue);
        Assert.True(first.IsDeferring);
    }

    [Fact]
    public void BattleEndsWhenTheLastEnemyIsDown()
    {
        Character player = recruit(2.5f, 2.5f);
        Character gunner = enemy("enemy_raider_gunner", 4.5f, 2.5f);
        // One point of health and a sure hit, so the first shot kills the only enemy.
        gunner.SetStatValue(PlayerStat.Type.Health, 1);
        sure(player);
        // Recorded before the battle starts, so exactly one completion over the whole battle is
        // required.
        List<TacticalCompletedEvent> won = Record<TacticalCompletedEvent>(cleanup);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));

        Events.instance.Raise(new ChooseAttackEvent { Attacker = player, Target = gunner, TargetLocation = gunner.Position });

        Assert.True(RunUntil(() => !BattleManager.InBattle, 120));
        Assert.True(gunner.Dead);
        Assert.Single(won);
        // Ending the battle brings the alert back to Low.
        Assert.Equal(AlertLevel.Low, BattleManager.AlertLevel);
    }

    // A pod member whose turn comes while it still disperses takes the turn where it stops, and the turn ends.
    [Fact]
    public void EnemyStillDispersingWhenItsTurnComesFinishesTheTurn()
    {
        // Hard difficulty and a Start mission are set on the global state, and the cleanup below
        // clears it again so later tests start without a mission.
        GameState.CurrentMission = new Mission { DifficultyLevel = Mission.Difficulty.Hard, MissionType = MissionType.Start };
        cleanup.Add(() => GameState.CurrentMission = null);
        Character player = recruit(1.5f, 1.5f);
        Character scout = enemy("enemy_raider_scout", 6.5f, 2.5f);
        List<DisperseEvent> disperses = Record<DisperseEvent>(cleanup);
        startBattle(player);
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
        // Twelve frames into the player's turn the scout must still be moving.
        Host.Frames(12);
        Assert.True(scout.IsMoving);

        execute(Interaction.EndTurn);

        Assert.True(RunUntil(() => BattleManager.IsTurn(scout), 60));
        // The scout's turn must end by itself and hand the turn back to the player.
        Assert.True(RunUntil(() => BattleManager.IsTurn(player), 300));
        // The scout dispersed exactly once, and it stands at that disperse location when the turn
        // is back with the player.
        Assert.Equal(disperses.Single().Location, scout.Position);
        Assert.Empty(Host.Exceptions);
    }
}
