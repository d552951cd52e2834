using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// Runs the battle: who takes part, the turn order and whose turn it is. The battle loop itself
/// sets these; the rest of the game reads them through the static members.
/// A battle starts on StartBattleEvent and characters (or whole pods) enter it on
/// JoinBattleEvent. Each round the living participants act in initiative order (highest first,
/// then in the order they joined; one joining during a round takes its place among those still to
/// act); the current one's IUserInput is asked for a move
/// (GetBattleInput), the move its input raises (MoveReadyEvent) is carried out by its
/// CharacterBattle, and input is asked again while moves are left, until the turn ends
/// (ChooseEndTurnEvent, or no moves left) or is deferred (DeferTurnEvent). The battle ends when
/// the squad is down or every enemy in the arena is.
/// Enemies join when they spot the squad, are fired on, or hear a shot (as Balancing allows),
/// which raises the alert to Medium; a turret's alarm raises it to High; winning the battle brings
/// it back to Low. The squad seeing an enemy makes it visible.
/// </summary>
public class BattleManager : MonoBehaviour
{
    private static readonly List<Character> participants = new List<Character>();

    private static readonly List<Character> participantsQueue = new List<Character>();

    /// <summary>
    /// Those still to act this round, the current attacker first.
    /// </summary>
    private static readonly List<Character> roundQueue = new List<Character>();

    /// <summary>
    /// The shots and blasts whose hits were worked out when they landed, until their damage comes.
    /// </summary>
    private readonly HashSet<DamageEvent> landedShots = new HashSet<DamageEvent>();

    public static Character CurrentAttacker { get; private set; }

    public static bool InBattle { get; private set; }

    /// <summary>
    /// True on a player-controlled turn when the next to act this round is another
    /// player-controlled character, who may take the turn first.
    /// </summary>
    public static bool CanDefer { get; private set; }

    /// <summary>
    /// True while the battle waits for the current attacker's move.
    /// </summary>
    public static bool CanAcceptInput { get; private set; }

    /// <summary>
    /// Set by the player's input while it waits for a move.
    /// </summary>
    public static bool IsGettingPlayerInput { get; set; }

    public static AlertLevel AlertLevel { get; private set; }

    /// <summary>
    /// The asset describing the current alert level, or null when none matches.
    /// </summary>
    public static AlertLevelAsset AlertAsset
    {
        get { return AssetFinder.AllAlertLevels.FirstOrDefault(a => a.AlertLevel == AlertLevel); }
    }

    /// <summary>
    /// Everyone in the battle, in the order they joined.
    /// </summary>
    public static List<Character> Participants
    {
        get { return participants; }
    }

    /// <summary>
    /// Everyone in the battle, in turn order: those still to act this round (the current attacker
    /// first), then the rest as the next round will have them.
    /// </summary>
    public static List<Character> ParticipantsQueue
    {
        get { return participantsQueue; }
    }

    public static bool IsTurn(Character character)
    {
        return InBattle && character != null && CurrentAttacker == character;
    }

    /// <summary>
    /// True when the character taking its turn carries the team tag.
    /// </summary>
    public static bool IsAllyTurn(string tag = "Player")
    {
        return InBattle && CurrentAttacker != null && CurrentAttacker.CompareTag(tag);
    }

    /// <summary>
    /// True when the character taking its turn carries the team tag and takes orders from the
    /// player.
    /// </summary>
    public static bool IsPlayerControlledTurn(string tag = "Player")
    {
        return IsAllyTurn(tag) && CharacterUtils.IsPlayerControlled(CurrentAttacker);
    }

    public static bool IsInBattle(Character character)
    {
        return participants.Contains(character);
    }

    private Move pendingMove;
    private bool cardsPreloaded;
    private bool turnEnded;
    private bool turnDeferred;
    private int overwatchShots;

    private void Awake()
    {
        // A new arena starts a new battle: nobody from an earlier scene takes part.
        participants.Clear();
        participantsQueue.Clear();
        roundQueue.Clear();
        CurrentAttacker = null;
        InBattle = false;
        CanDefer = false;
        CanAcceptInput = false;
        IsGettingPlayerInput = false;
        AlertLevel = AlertLevel.Low;
        TargetManager.Targets.Clear();
        ArenaManager.Clear();
    }

    private void OnEnable()
    {
        Events.instance.AddListener<StartBattleEvent>(onStartBattle);
        Events.instance.AddListener<JoinBattleEvent>(onJoinBattle);
        Events.instance.AddListener<MoveReadyEvent>(onMoveReady);
        Events.instance.AddListener<ChooseEndTurnEvent>(onChooseEndTurn);
        Events.instance.AddListener<DeferTurnEvent>(onDeferTurn);
        Events.instance.AddListener<DamageEvent>(onDamage);
        Events.instance.AddListener<DamageImpactEvent>(onDamageImpact);
        Events.instance.AddListener<ReloadEvent>(onReload);
        Events.instance.AddListener<MoveWaypointReachedEvent>(onMoveWaypointReached);
        Events.instance.AddListener<ClearFogEvent>(onClearFog);
        Events.instance.AddListener<AlarmTriggeredEvent>(onAlarmTriggered);
        Events.instance.AddListener<AlertLevelChangedEvent>(onAlertLevelChanged);
        Events.instance.AddListener<StatusHealthChangeEvent>(onStatusHealthChange);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<StartBattleEvent>(onStartBattle);
        Events.instance.RemoveListener<JoinBattleEvent>(onJoinBattle);
        Events.instance.RemoveListener<MoveReadyEvent>(onMoveReady);
        Events.instance.RemoveListener<ChooseEndTurnEvent>(onChooseEndTurn);
        Events.instance.RemoveListener<DeferTurnEvent>(onDeferTurn);
        Events.instance.RemoveListener<DamageEvent>(onDamage);
        Events.instance.RemoveListener<DamageImpactEvent>(onDamageImpact);
        Events.instance.RemoveListener<ReloadEvent>(onReload);
        Events.instance.RemoveListener<MoveWaypointReachedEvent>(onMoveWaypointReached);
        Events.instance.RemoveListener<ClearFogEvent>(onClearFog);
        Events.instance.RemoveListener<AlarmTriggeredEvent>(onAlarmTriggered);
        Events.instance.RemoveListener<AlertLevelChangedEvent>(onAlertLevelChanged);
        Events.instance.RemoveListener<StatusHealthChangeEvent>(onStatusHealthChange);
    }

    /// <summary>
    /// The battle does not wait on animation states: moves are carried out by CharacterBattle
    /// without them, so an entered state changes nothing here.
    /// </summary>
    public void EnterStateCallback(int stateHash, float length)
    {
    }

    #region Joining

    private void onStartBattle(StartBattleEvent e)
    {
        if (InBattle)
        {
            return;
        }
        InBattle = true;
        Debug.Log("Battle started");
        // The HUD builds its cards once per arena, for the squad and the enemies placed in it.
        if (!cardsPreloaded)
        {
            cardsPreloaded = true;
            Events.instance.Raise(new PreloadBattleCards());
        }
        StartCoroutine(runBattle());
    }

    private void onJoinBattle(JoinBattleEvent e)
    {
        List<Character> joining = new List<Character>();
        if (e.Character != null)
        {
            joining.Add(e.Character);
        }
        if (e.Pod != null)
        {
            joining.AddRange(e.Pod);
        }

        bool added = false;
        foreach (Character character in joining)
        {
            if (character == null || character.Dead || participants.Contains(character))
            {
                continue;
            }
            participants.Add(character);
            character.IsInBattle = true;
            added = true;
            joinRound(character);
            Debug.LogFormat("{0} joins the battle at {1}", character.Name, character.Position);

            if (character.IsTurret)
            {
                Events.instance.Raise(new TurretActivatedEvent { Character = character });
            }
        }

        if (added)
        {
            refreshQueue();
            Events.instance.Raise(new UpdatedParticipantsEvent());
        }
    }

    /// <summary>
    /// One joining during a round acts in it, in its initiative place among those still to act.
    /// </summary>
    private static void joinRound(Character character)
    {
        if (roundQueue.Count == 0)
        {
            return;
        }
        int initiative = character.GetTotalStatValue(PlayerStat.Type.Initiative);
        int index = 1;
        while (index < roundQueue.Count && roundQueue[index].GetTotalStatValue(PlayerStat.Type.Initiative) >= initiative)
        {
            index++;
        }
        roundQueue.Insert(index, character);
    }

    /// <summary>
    /// Brings the character's pod (or the character alone, outside any pod) into the battle,
    /// starting the battle with the squad in it first if none is running.
    /// </summary>
    private void activate(Character enemy)
    {
        if (!InBattle)
        {
            Events.instance.Raise(new StartBattleEvent());
            Events.instance.Raise(new JoinBattleEvent { Pod = ArenaManager.GetTeam(Tags.player).Where(c => !c.Dead).ToList() });
        }
        List<Character> pod = ArenaManager.GetPod(enemy);
        List<Character> joining = (pod ?? new List<Character> { enemy }).Where(c => !c.IsInBattle).ToList();
        Events.instance.Raise(new JoinBattleEvent { Character = enemy, Pod = pod });
        if (Balancing.EnemiesCanDisperse)
        {
            foreach (Character member in joining)
            {
                EnemyCommander commander = member.Object != null ? member.Object.GetComponent<EnemyCommander>() : null;
                if (commander != null)
                {
                    commander.Disperse();
                }
            }
        }
        if (AlertLevel < AlertLevel.Medium)
        {
            AlertLevel = AlertLevel.Medium;
            Debug.LogFormat("Alert level {0}: {1} is on to the squad", AlertLevel, enemy.Name);
        }
    }

    #endregion

    #region Turns

    private static IEnumerable<Character> inTurnOrder(IEnumerable<Character> characters)
    {
        // OrderByDescending is stable, so equal initiatives keep the joining order.
        return characters.Where(c => !c.Dead).OrderByDescending(c => c.GetTotalStatValue(PlayerStat.Type.Initiative));
    }

    private void refreshQueue()
    {
        participantsQueue.Clear();
        participantsQueue.AddRange(roundQueue.Where(c => !c.Dead));
        participantsQueue.AddRange(inTurnOrder(participants.Except(roundQueue)));
        updateCanDefer();
    }

    private void updateCanDefer()
    {
        Character current = CurrentAttacker;
        CanDefer = InBattle && current != null && roundQueue.Count > 1 && roundQueue[0] == current &&
                   CharacterUtils.IsPlayerControlled(current) && current.MovesLeft == current.Moves &&
                   CharacterUtils.IsPlayerControlled(roundQueue[1]) && !roundQueue[1].Dead;
    }

    private IEnumerator runBattle()
    {
        // Lets the joins raised right after the start arrive before the first round; enemies
        // already in sight join then.
        yield return null;
        updateSight();

        while (InBattle)
        {
            if (isBattleOver())
            {
                endBattle();
                yield break;
            }

            roundQueue.RemoveAll(c => c.Dead || !participants.Contains(c));
            if (roundQueue.Count == 0)
            {
                roundQueue.AddRange(inTurnOrder(participants));
                refreshQueue();
                if (roundQueue.Count == 0)
                {
                    yield return null;
                    continue;
                }
            }

            yield return StartCoroutine(runTurn(roundQueue[0]));
            yield return null;
        }
    }

    private IEnumerator runTurn(Character character)
    {
        // A pod member still dispersing starts its turn where it stops, not mid-path: a walk
        // picked before then would start a second path while the first still runs.
        while (character.IsMoving)
        {
            yield return null;
        }
        CurrentAttacker = character;
        turnEnded = false;
        turnDeferred = false;

        character.IncrementTurn();
        character.SetStatValue(PlayerStat.Type.MovesLeft, character.Moves);
        Events.instance.Raise(new RefreshStatsEvent { Entity = character });
        // Overwatch and defence last until the character's own next turn.
        character.Overwatch = false;
        character.OverwatchAttacks = 0;
        if (CharacterUtils.IsPlayerControlled(character))
        {
            ArenaManager.CurrentPlayer = character;
        }
        refreshQueue();
        updateTargets();

        Debug.LogFormat("Turn: {0} ({1}) at {2}, health {3}/{4}, moves {5}, ammo {6}", character.Name, character.Tag,
            character.Position, character.Health, character.HealthMax, character.MovesLeft,
            character.Weapon != null ? character.Weapon.AmmoLeft : 0);
        Events.instance.Raise(new StartTurnEvent { Character = character });

        IUserInput input = character.Object != null ? character.Object.GetComponent<IUserInput>() : null;
        CharacterBattle battle = character.Object != null ? character.Object.GetComponent<CharacterBattle>() : null;

        while (InBattle && !turnEnded && !turnDeferred && !character.Dead && character.MovesLeft > 0 && input != null)
        {
            pendingMove = null;
            CanAcceptInput = true;
            // A move is being picked: the HUD shows the player's controls for it.
            Events.instance.Raise(new StartMoveEvent { Character = character });
            input.GetBattleInput();
            while (InBattle && pendingMove == null && !turnEnded && !turnDeferred && !character.Dead)
            {
                yield return null;
            }
            CanAcceptInput = false;

            if (pendingMove != null && battle != null)
            {
                Move move = pendingMove;
                pendingMove = null;
                yield return StartCoroutine(battle.CarryOut(move));
                // The move goes on once the overwatch shots it drew have landed.
                while (overwatchShots > 0)
                {
                    yield return null;
                }
                AIUtil.BustHitChanceCaches();
                updateSight();
                updateTargets();
                updateCanDefer();
                if (isBattleOver())
                {
                    break;
                }
            }
            yield return null;
        }
        CanAcceptInput = false;

        if (turnDeferred)
        {
            CurrentAttacker = null;
            yield break;
        }

        roundQueue.Remove(character);
        character.EndTurn();
        Debug.LogFormat("End of turn: {0} health {1}/{2}, ammo {3}", character.Name, character.Health,
            character.HealthMax, character.Weapon != null ? character.Weapon.AmmoLeft : 0);
        Events.instance.Raise(new EndTurnEvent { Character = character });
        checkDeath(character);
        CurrentAttacker = null;
        refreshQueue();
    }

    /// <summary>
    /// A move is taken only from the character whose turn it is, only while the battle waits for
    /// one, and only when valid; a refused move asks for input again.
    /// </summary>
    private void onMoveReady(MoveReadyEvent e)
    {
        if (!InBattle || !CanAcceptInput || e.Character != CurrentAttacker || e.Move == null)
        {
            return;
        }
        if (e.Move.Mover != e.Character || !e.Move.IsValid)
        {
            Debug.LogFormat("{0}: {1} refused (moves left {2}, required {3})", e.Character.Name, e.Move.Type,
                e.Character.MovesLeft, e.Move.Mover != null ? e.Move.RequiredMoves : 0);
            StartCoroutine(askAgain(e.Character));
            return;
        }
        pendingMove = e.Move;
    }

    private IEnumerator askAgain(Character character)
    {
        yield return null;
        if (IsTurn(character) && CanAcceptInput && pendingMove == null && character.Object != null)
        {
            IUserInput input = character.Object.GetComponent<IUserInput>();
            if (input != null)
            {
                Events.instance.Raise(new StartMoveEvent { Character = character });
                input.GetBattleInput();
            }
        }
    }

    private void onChooseEndTurn(ChooseEndTurnEvent e)
    {
        if (InBattle && e.Character != null && e.Character == CurrentAttacker)
        {
            turnEnded = true;
        }
    }

    /// <summary>
    /// The next player-controlled character takes the turn; the deferring one acts right after
    /// it.
    /// </summary>
    private void onDeferTurn(DeferTurnEvent e)
    {
        updateCanDefer();
        if (!CanDefer || e.Character == null || e.Character != CurrentAttacker || pendingMove != null)
        {
            return;
        }
        roundQueue.RemoveAt(0);
        roundQueue.Insert(1, e.Character);
        e.Character.IsDeferring = true;
        turnDeferred = true;
        CanDefer = false;
        Debug.LogFormat("{0} defers to {1}", e.Character.Name, roundQueue[0].Name);
        refreshQueue();
    }

    private void updateTargets()
    {
        TargetManager.Targets.Clear();
        Character attacker = CurrentAttacker;
        if (attacker == null || !CharacterUtils.IsPlayerControlled(attacker) || attacker.Weapon == null)
        {
            return;
        }
        foreach (Character enemy in ArenaManager.GetEnemies(attacker.Tag))
        {
            if (!enemy.Dead && enemy.IsInBattle && enemy.IsVisible)
            {
                TargetManager.Targets[enemy] = new HitChance { Attacker = attacker, Defender = enemy };
            }
        }
    }

    #endregion

    #region The end

    /// <summary>
    /// Over when no living player character takes part, or when every enemy in the arena is dead.
    /// </summary>
    private static bool isBattleOver()
    {
        bool squadDown = !participants.Any(c => c.IsPlayerCharacter && !c.Dead);
        bool enemiesDown = !ArenaManager.GetEnemies("Player").Any(c => !c.Dead && c.IsEnemyCharacter);
        return squadDown || enemiesDown;
    }

    private void endBattle()
    {
        bool won = participants.Any(c => c.IsPlayerCharacter && !c.Dead);
        InBattle = false;
        CanDefer = false;
        CanAcceptInput = false;
        CurrentAttacker = null;
        roundQueue.Clear();
        foreach (Character character in participants)
        {
            character.IsInBattle = false;
        }
        participants.Clear();
        participantsQueue.Clear();
        TargetManager.Targets.Clear();
        Debug.LogFormat("Battle over: {0}", won ? "the enemies are down" : "the squad is down");

        if (won)
        {
            AlertLevel = AlertLevel.Low;
            if (GameState.CurrentMission != null)
            {
                GameState.CurrentMission.TacticalCompleted = true;
            }
            Events.instance.Raise(new TacticalCompletedEvent());
        }
        Events.instance.Raise(new UpdatedParticipantsEvent());
    }

    #endregion

    #region Damage and death

    /// <summary>
    /// Applies an attack and records one summary per entity hit. An attack with a target rolls
    /// its hit chance, the target's dodge and the attacker's critical chance (enemies dodge and
    /// crit only as Balancing allows) and deals the damage of each shot; an attack on a location
    /// (an explosion) hits everyone within the weapon's area.
    /// </summary>
    private void onDamage(DamageEvent e)
    {
        bool landed = landedShots.Remove(e);
        if (e.Attacker == null || (!landed && e.Summaries.Count > 0))
        {
            return;
        }

        if (!landed)
        {
            resolve(e);
        }

        foreach (IEntity hit in e.Summaries.Keys.ToList())
        {
            Character character = hit as Character;
            if (character == null)
            {
                continue;
            }
            checkDeath(character);
            // An enemy fired on joins the battle, whether hit or not.
            if (!character.Dead && character.IsEnemyCharacter && !character.IsInBattle)
            {
                activate(character);
            }
        }

        hearShot(e.Attacker);
    }

    /// <summary>
    /// A shot or blast lands before its damage is raised: the hits are worked out at the impact,
    /// so that the impact's listeners (the blood) see them, and the damage that follows reads
    /// them.
    /// </summary>
    private void onDamageImpact(DamageImpactEvent e)
    {
        DamageEvent damage = e.DamageEvent;
        if (damage.Attacker != null && damage.Summaries.Count == 0 && landedShots.Add(damage))
        {
            resolve(damage);
        }
    }

    private void resolve(DamageEvent e)
    {
        if (e.Target != null)
        {
            resolveAttack(e);
        }
        else
        {
            resolveArea(e);
        }
    }

    private void resolveAttack(DamageEvent e)
    {
        IEntity attacker = e.Attacker;
        IEntity target = e.Target;
        HitChance hitChance = new HitChance { Attacker = attacker, Defender = target };
        int chance = hitChance.ChanceToHit;
        bool isEnemyAttacker = !attacker.IsPlayerCharacter;

        DamageEvent.DamageSummary summary = new DamageEvent.DamageSummary { Result = AttackResult.Miss };
        if (Utils.PercentChance(chance))
        {
            summary.Result = AttackResult.Hit;
            Character defender = target as Character;
            if (defender != null && (defender.IsPlayerCharacter || Balancing.CanEnemyDodge) &&
                Utils.PercentChance(defender.GetTotalStatValue(PlayerStat.Type.Dodge)))
            {
                summary.Result = AttackResult.Dodge;
                defender.HasDodged = true;
            }
            else if ((!isEnemyAttacker || Balancing.CanEnemyCritical) &&
                     Utils.PercentChance(attacker.GetTotalStatValue(PlayerStat.Type.CriticalChance)))
            {
                summary.Result = AttackResult.Critical;
            }
        }

        if (summary.Result == AttackResult.Hit || summary.Result == AttackResult.Critical)
        {
            int perShot = StatCalculator.GetDamage(attacker, target);
            if (summary.Result == AttackResult.Critical)
            {
                perShot = Mathf.Max(0, attacker.Attack + attacker.Critical - target.Armor);
            }
            summary.Damage = perShot * StatCalculator.GetShotDamageMultiplier(attacker.Weapon as Weapon, attacker);
            applyDamage(target, summary.Damage);
        }
        summary.Message = summary.Result == AttackResult.Miss ? "Miss" :
            summary.Result == AttackResult.Dodge ? "Dodge" : summary.Damage.ToString();
        e.Summaries[target] = summary;

        Debug.LogFormat("{0} attacks {1} ({2}% to hit): {3}, damage {4}, {1} health {5}", attacker.Name, target.Name,
            chance, summary.Result, summary.Damage, target is IDamageable ? ((IDamageable)target).Health : 0);
    }

    private void resolveArea(DamageEvent e)
    {
        IEntity attacker = e.Attacker;
        float range = attacker.Weapon != null ? attacker.Weapon.AreaAttackRange : 0f;

        foreach (Character victim in ArenaManager.GetTeam("Player").Concat(ArenaManager.GetEnemies("Player")).ToList())
        {
            if (victim.Dead)
            {
                continue;
            }
            if (Vector3.Distance(victim.Position, e.TargetLocation) <= range)
            {
                int damage = StatCalculator.GetDamage(attacker, victim);
                applyDamage(victim, damage);
                e.Summaries[victim] = new DamageEvent.DamageSummary
                {
                    Result = AttackResult.Hit,
                    Damage = damage,
                    Message = damage.ToString()
                };
                Debug.LogFormat("{0}'s blast hits {1}: damage {2}, health {3}", attacker.Name, victim.Name, damage, victim.Health);
            }
        }
    }

    private static void applyDamage(IEntity target, int damage)
    {
        IDamageable damageable = target as IDamageable;
        if (damageable != null)
        {
            damageable.Damage = damage;
        }
    }

    /// <summary>
    /// A character brought to 0 health revives once if it can; otherwise it is dead for good and
    /// leaves the battle.
    /// </summary>
    private void checkDeath(Character character)
    {
        if (!character.Dead || character.ReallyDead)
        {
            return;
        }
        if (character.Revive())
        {
            Events.instance.Raise(new ReviveEvent { Character = character });
            return;
        }
        character.ReallyDead = true;
        // The dead leave the battle: they are no longer targets or turn takers.
        character.IsInBattle = false;
        participants.Remove(character);
        roundQueue.Remove(character);
        Debug.LogFormat("{0} is down at {1}", character.Name, character.Position);
        Events.instance.Raise(new DeathEvent { Character = character });
        refreshQueue();
        Events.instance.Raise(new UpdatedParticipantsEvent());
    }

    private void onStatusHealthChange(StatusHealthChangeEvent e)
    {
        if (e.Character == null || e.Character.Dead)
        {
            return;
        }
        e.Character.AddStatValue(PlayerStat.Type.Health, e.HealthChange);
        Events.instance.Raise(new RefreshStatsEvent { Entity = e.Character });
    }

    private void onReload(ReloadEvent e)
    {
        if (e.Character != null && e.Character.CanReload)
        {
            e.Character.Reload();
            Debug.LogFormat("{0} reloads: ammo {1}", e.Character.Name, e.Character.Weapon.AmmoLeft);
        }
    }

    #endregion

    #region Overwatch

    /// <summary>
    /// Each opponent on overwatch that sees the waypoint, has it in range and a hit chance of at
    /// least GameSettings.OverwatchMinFirePct stops the walk there and attacks once: its shot flies to
    /// the mover and hits when it lands.
    /// </summary>
    private void onMoveWaypointReached(MoveWaypointReachedEvent e)
    {
        Character mover = e.Character;
        if (!InBattle || mover == null || mover.Dead || !mover.IsInBattle)
        {
            return;
        }

        foreach (Character watcher in participants.ToList())
        {
            if (watcher.Dead || watcher.IsSameTeam(mover) || !watcher.Overwatch || !watcher.CanFire() || mover.Dead)
            {
                continue;
            }
            HitChance hitChance = new HitChance { Attacker = watcher, Defender = mover, DefendLocation = e.Waypoint };
            if (hitChance.OutOfRange || hitChance.ChanceToHit < GameSettings.OverwatchMinFirePct ||
                !BoardManager.CanSee(watcher, e.Waypoint))
            {
                continue;
            }

            Debug.LogFormat("{0} fires on overwatch at {1}", watcher.Name, mover.Name);
            Events.instance.Raise(new InterruptMovementEvent());
            StartCoroutine(overwatchShot(watcher.Object.GetComponent<CharacterBattle>(),
                new Move { Type = MoveType.Attack, Mover = watcher, TargetCharacter = mover, Target = e.Waypoint }));
            watcher.OverwatchAttacks++;
        }
    }

    private IEnumerator overwatchShot(CharacterBattle battle, Move move)
    {
        overwatchShots++;
        yield return StartCoroutine(battle.Attack(move));
        overwatchShots--;
    }

    #endregion

    #region Sight and alert

    /// <summary>
    /// The squad's sight after a move: the fog clears around it, enemies in its sight show, and
    /// enemies that see it join the battle.
    /// </summary>
    private void onClearFog(ClearFogEvent e)
    {
        updateSight();
        if (e.OnComplete != null)
        {
            e.OnComplete();
        }
    }

    private void updateSight()
    {
        List<Character> squad = ArenaManager.GetTeam("Player").Where(c => !c.Dead).ToList();
        if (GameState.CurrentMission != null)
        {
            foreach (Character member in squad)
            {
                GameState.CurrentMission.Explore(member.Position, member.VisibleRange);
            }
        }

        foreach (Character enemy in ArenaManager.GetEnemies("Player").Where(c => !c.Dead && c.IsEnemyCharacter).ToList())
        {
            bool seen = squad.Any(p => BoardManager.CanSee(p, enemy.Position));
            bool spots = squad.Any(p => BoardManager.CanSee(enemy, p.Position));
            enemy.IsVisible = seen;
            if (seen && GameState.instance != null && !GameState.instance.EnemiesSpotted.Contains(enemy))
            {
                GameState.instance.EnemiesSpotted.Add(enemy);
            }
            if (spots && !enemy.IsInBattle)
            {
                activate(enemy);
            }
        }
    }

    /// <summary>
    /// Enemies out of the battle within hearing of a shot join it, when Balancing lets them hear;
    /// turrets do not hear (their TurretMonitor raises the alarm instead).
    /// </summary>
    private void hearShot(IEntity attacker)
    {
        if (!Balancing.EnemiesCanHear || attacker == null)
        {
            return;
        }
        foreach (Character enemy in ArenaManager.GetEnemies("Player").Where(c => !c.Dead && !c.IsInBattle && c.IsEnemyCharacter && !c.IsTurret).ToList())
        {
            if (Vector3.Distance(enemy.Position, attacker.Position) <= enemy.AudibleRange)
            {
                activate(enemy);
            }
        }
    }

    /// <summary>
    /// A turret's alarm puts the arena on high alert and brings the turret into the battle.
    /// </summary>
    private void onAlarmTriggered(AlarmTriggeredEvent e)
    {
        AlertLevel = AlertLevel.High;
        Debug.LogFormat("Alert level {0}: alarm from {1}", AlertLevel, e.Turret != null ? e.Turret.Name : "a turret");
        if (e.Turret != null && !e.Turret.Dead && !e.Turret.IsInBattle)
        {
            activate(e.Turret);
        }
    }

    private void onAlertLevelChanged(AlertLevelChangedEvent e)
    {
        foreach (Character member in ArenaManager.GetTeam("Player").ToList())
        {
            member.UpdateAlertState(e.AlertLevel);
        }
    }

    #endregion
}
