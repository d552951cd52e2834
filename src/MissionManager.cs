using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;

/// <summary>
/// Base of the managers that build a mission's level at run time. Once the scene has loaded it
/// sets the mission up, places the team, the enemies and the boss, and starts watching the
/// mission; it also offers the ways out of the mission (evac, abort, leave).
/// </summary>
public abstract class MissionManager : MonoBehaviour, IMission
{
    [SerializeField] protected GameObject levelParent;

    [SerializeField] protected GameObject exitPointPrefab;

    protected Mission mission;

    protected SpawnManager spawner;

    protected Character boss;

    protected Character companion;

    protected MissionReward primaryLoot;

    protected Vector3 entryPoint;

    protected Vector3 goalPoint;

    protected Vector3 lootPoint;

    protected GameObject goal;

    protected List<GameObject> exitPoints;

    public Mission CurrentMission
    {
        get { return mission; }
    }

    public bool CanEvac { get; protected set; }

    public bool CanAbort { get; protected set; }

    public bool CanLeave { get; protected set; }

    public abstract Vector2 MapSize { get; }

    public abstract int NumberOfRooms { get; }

    public abstract Bounds LevelBounds { get; }

    public abstract Bounds SpawnBounds { get; }

    public abstract Vector3 MapCenter { get; }

    public abstract Vector3 MapOrigin { get; }

    public abstract IEnumerable<Transform> RoomObjects { get; }

    /// <summary>
    /// The object the level is built under; the manager's own object unless one is assigned.
    /// </summary>
    public virtual GameObject LevelParent
    {
        get { return levelParent; }
    }

    protected virtual void Awake()
    {
        if (levelParent == null)
        {
            levelParent = gameObject;
        }
        exitPoints = new List<GameObject>();
        spawner = FindObjectOfType<SpawnManager>();
    }

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<SceneWasLoadedEvent>(onSceneWasLoaded);
        addMissionListeners();
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<SceneWasLoadedEvent>(onSceneWasLoaded);
        removeMissionListeners();
    }

    protected virtual void onSceneWasLoaded(SceneWasLoadedEvent e)
    {
        mission = GameState.CurrentMission;
        StartCoroutine(SpawnAndStart());
    }

    /// <summary>
    /// Waits for the object pools, builds the level, places the team, the enemies and the boss,
    /// rescans the pathfinding graph and starts watching the mission.
    /// </summary>
    protected virtual IEnumerator SpawnAndStart()
    {
        yield return null;

        while (!PoolManager.PoolPopulated)
        {
            yield return null;
        }

        yield return StartCoroutine(SetupMission());

        spawnTeam();
        spawnEnemies();
        spawnBoss();
        spawnGoalObject(mission.CurrentStep);

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }
        // The level is built: the loading screen (a retry's) clears and the scene's listeners (the
        // minimap) start.
        Events.instance.Raise(new ClearLoadingEvent());
        startScene();

        StartMonitoring();
        startBattle();
    }

    /// <summary>
    /// The battle is ready: it starts with the squad members placed in the arena, each joining
    /// it; the enemies join as they are alerted.
    /// </summary>
    protected virtual void startBattle()
    {
        Debug.LogFormat("battle ready: {0}", mission.CurrentGoal);
        Events.instance.Raise(new StartBattleEvent());
        foreach (Character character in GameState.Team.Where(c => c.Object != null))
        {
            Events.instance.Raise(new JoinBattleEvent { Character = character });
        }
    }

    /// <summary>
    /// Tells the scene's listeners that the scene has started.
    /// </summary>
    protected void startScene()
    {
        Events.instance.Raise(new SceneStartEvent());
    }

    public abstract IEnumerator SetupMission();

    public abstract void StartMonitoring();

    protected abstract void spawnEnemies();

    protected abstract void spawnBoss();

    protected abstract void themeMission(Mission mission);

    /// <summary>
    /// Where the sub is placed: at the exit, or at the unlock.
    /// </summary>
    protected abstract Vector3 getSubLocation(bool isExit);

    /// <summary>
    /// Called once the team has entered the sub.
    /// </summary>
    protected abstract void onEnterSubComplete();

    /// <summary>
    /// Spawns the enemies in the room; the override spawns them even where the room would not
    /// hold any.
    /// </summary>
    protected void spawnEnemies(IEnumerable<CharacterAsset> assets, Room room, bool spawnOverride = false)
    {
        // Without the override the entry room and a room that already has its pod stay as they are.
        if (room == null || room.Map == null || (!spawnOverride && (room.HasEnemies || room.RoomType == Room.Type.Entry)))
        {
            return;
        }

        List<GameObject> points = Utils.FindWithTag(room.Map.gameObject, "Enemy Spawn Point").ToList();
        List<Character> pod = new List<Character>();
        foreach (CharacterAsset asset in assets.Where(a => a != null))
        {
            GameObject point = Utils.PopRandom(points);
            if (point == null)
            {
                Debug.LogWarningFormat("no enemy spawn point left in {0} room for {1}", room.RoomType, asset.Name);
                break;
            }
            point.tag = "Untagged";
            pod.Add(spawner.SpawnEnemy(asset, point.transform.position));
        }

        if (pod.Count > 0)
        {
            ArenaManager.AddPod(pod);
            room.HasEnemies = true;
            Debug.LogFormat("pod of {0} in {1} room at {2}", pod.Count, room.RoomType, room.MapCoordinate);
        }
    }

    /// <summary>
    /// The squad on the player spawn points nearest the entry point, one member per point.
    /// </summary>
    protected virtual void spawnTeam()
    {
        List<GameObject> points = Utils.FindWithTag(levelParent, "PlayerSpawnPoint")
            .OrderBy(p => (p.transform.position - entryPoint).sqrMagnitude).ToList();
        foreach (Character character in GameState.Team)
        {
            if (points.Count == 0)
            {
                Debug.LogWarningFormat("no player spawn point left for {0}", character.Name);
                break;
            }
            GameObject point = Utils.PopAt(points, 0);
            point.tag = "Untagged";
            spawner.SpawnPlayer(character, point.transform.position);
        }
    }

    /// <summary>
    /// Marks what the step is about: the scenario's goal object for a Goal step, its first node for
    /// a Nodes step; other steps have no object of their own.
    /// </summary>
    protected virtual void spawnGoalObject(Scenario.Goal stepGoal)
    {
        GameObject found = null;
        if (stepGoal == Scenario.Goal.Goal)
        {
            found = Utils.FindWithTag(levelParent, Tags.MissionGoal).FirstOrDefault();
        }
        else if (stepGoal == Scenario.Goal.Nodes)
        {
            found = Utils.FindWithTag(levelParent, Tags.MissionNode).FirstOrDefault();
        }
        if (found != null)
        {
            goal = found;
            goalPoint = found.transform.position;
        }
        Debug.LogFormat("goal {0}: {1}{2}", stepGoal, mission.CurrentGoal, found != null ? " at " + goalPoint : "");
    }

    /// <summary>
    /// The exit points now in the level.
    /// </summary>
    protected void setExitPoints()
    {
        exitPoints = Utils.FindWithTag(levelParent, Tags.Exit).ToList();
        Debug.LogFormat("exit points: {0}", string.Join(", ", exitPoints.Select(p => p.transform.position.ToString()).ToArray()));
    }

    protected void destroyExitPoints()
    {
        foreach (GameObject exitPoint in exitPoints)
        {
            if (exitPoint != null)
            {
                Destroy(exitPoint);
            }
        }
        exitPoints.Clear();
    }

    /// <summary>
    /// ThemeAsset holds nothing a room reads yet, so the room only records its theme in the log.
    /// </summary>
    protected void themeRoom(TiledMap map, Theme theme)
    {
        if (map != null && theme != null && theme.Asset != null)
        {
            Debug.LogFormat("theme {0} on {1}", theme.Asset.name, map.name);
        }
    }

    /// <summary>
    /// The ambient light is the renderer's, so the colour is only logged.
    /// </summary>
    protected void updateLightColor(Color color)
    {
        Debug.LogFormat("light color {0}", color);
    }

    public void Evac()
    {
        updateExits();
        if (!CanEvac)
        {
            Debug.LogFormat("evac refused: {0}", mission != null && mission.Scenario != null ? mission.CurrentGoal : "no mission");
            return;
        }
        endMission(Objective.Status.Completed);
    }

    public void Abort()
    {
        updateExits();
        if (!CanAbort)
        {
            Debug.Log("abort refused");
            return;
        }
        endMission(Objective.Status.Aborted);
    }

    public void Leave()
    {
        updateExits();
        if (!CanLeave)
        {
            Debug.Log("leave refused");
            return;
        }
        endMission(Objective.Status.Failed);
    }

    #region Interactions and the mission's end

    /// <summary>
    /// The scenario's step, the squad's hits and kills, and how the mission ended: an evac
    /// (Completed), an abort (Aborted) or the squad lost (Failed).
    /// </summary>
    private Scenario.Goal? lastStep;
    private readonly HashSet<IActivateable> spotted = new HashSet<IActivateable>();
    private readonly Dictionary<Character, int> hits = new Dictionary<Character, int>();
    private readonly Dictionary<Character, List<Character>> kills = new Dictionary<Character, List<Character>>();
    private readonly List<Character> companions = new List<Character>();
    private int damageDealt;
    private bool primaryLootCollected;
    private bool merchantFound;
    private bool ended;
    private bool summaryShown;
    private bool experienceApplied;
    private bool settled;
    private Objective.Status endStatus;

    private void addMissionListeners()
    {
        Events.instance.AddListener<SceneWasLoadedEvent>(onMissionLoaded);
        Events.instance.AddListener<SceneStartEvent>(onMissionStart);
        Events.instance.AddListener<MoveCompletedEvent>(onMoveCompleted);
        Events.instance.AddListener<CollectContainerEvent>(onCollectContainer);
        Events.instance.AddListener<AddCompanionEvent>(onAddCompanion);
        Events.instance.AddListener<ShowMerchantEvent>(onShowMerchant);
        Events.instance.AddListener<MissionStepEvaluateEvent>(onMissionStepEvaluate);
        Events.instance.AddListener<TacticalCompletedEvent>(onTacticalCompleted);
        Events.instance.AddListener<DamageEvent>(onDamage);
        Events.instance.AddListener<StartTurnEvent>(onStartTurn);
        Events.instance.AddListener<DeathEvent>(onDeath);
        Events.instance.AddListener<ReviveCompletedEvent>(onReviveCompleted);
        Events.instance.AddListener<LoadSceneEvent>(onLoadScene);
    }

    private void removeMissionListeners()
    {
        Events.instance.RemoveListener<SceneWasLoadedEvent>(onMissionLoaded);
        Events.instance.RemoveListener<SceneStartEvent>(onMissionStart);
        Events.instance.RemoveListener<MoveCompletedEvent>(onMoveCompleted);
        Events.instance.RemoveListener<CollectContainerEvent>(onCollectContainer);
        Events.instance.RemoveListener<AddCompanionEvent>(onAddCompanion);
        Events.instance.RemoveListener<ShowMerchantEvent>(onShowMerchant);
        Events.instance.RemoveListener<MissionStepEvaluateEvent>(onMissionStepEvaluate);
        Events.instance.RemoveListener<TacticalCompletedEvent>(onTacticalCompleted);
        Events.instance.RemoveListener<DamageEvent>(onDamage);
        Events.instance.RemoveListener<StartTurnEvent>(onStartTurn);
        Events.instance.RemoveListener<DeathEvent>(onDeath);
        Events.instance.RemoveListener<ReviveCompletedEvent>(onReviveCompleted);
        Events.instance.RemoveListener<LoadSceneEvent>(onLoadScene);
    }

    /// <summary>
    /// A mission played again (a retry) starts over: first step, no haul, no results.
    /// </summary>
    private void onMissionLoaded(SceneWasLoadedEvent e)
    {
        Mission current = GameState.CurrentMission;
        if (current == null)
        {
            return;
        }
        current.TacticalCompleted = false;
        current.LootPickedUp.Clear();
        current.Experiences.Clear();
        if (current.Scenario != null)
        {
            current.Scenario.StepIndex = 0;
        }
    }

    /// <summary>
    /// The level is built: what the squad already sees is spotted and the first step evaluated.
    /// </summary>
    private void onMissionStart(SceneStartEvent e)
    {
        if (mission == null || mission.Scenario == null || lastStep != null)
        {
            return;
        }
        lastStep = mission.CurrentStep;
        spotNodes();
        evaluateSteps();
    }

    /// <summary>
    /// A squad member's walk ends: the scenario's objects coming into sight are announced, what is
    /// within its reach is used (a container opens, a node is activated) and an exit point reached
    /// means the sub is entered.
    /// </summary>
    private void onMoveCompleted(MoveCompletedEvent e)
    {
        if (ended || mission == null || !CharacterUtils.IsPlayerControlled(e.Character))
        {
            return;
        }
        spotNodes();
        foreach (IInteractable interactable in FindObjectsOfType<MonoBehaviour>().OfType<IInteractable>().ToList())
        {
            if (interactable.CanAutoInteract(e.Character))
            {
                interactable.Interact();
            }
        }
        if (exitPoints.Any(p => p != null && Vector3.Distance(p.transform.position, e.Character.Position) <= ScenarioNode.Reach))
        {
            Debug.LogFormat("{0} reaches the sub", e.Character.Name);
            onEnterSubComplete();
        }
    }

    private void spotNodes()
    {
        foreach (ScenarioNode node in FindObjectsOfType<ScenarioNode>())
        {
            if (!spotted.Contains(node) && mission.IsVisible(node.Position))
            {
                spotted.Add(node);
                string message = mission.Scenario.GetNodeSpottedMessage(node);
                Debug.Log(message);
                Events.instance.Raise(new ShowMessageEvent
                {
                    Message = message,
                    MessageType = ShowMessageEvent.Type.Notification,
                    ReceivingObj = node.gameObject
                });
            }
        }
    }

    /// <summary>
    /// The container's rewards become the squad's haul (carried home when it leaves the arena);
    /// taking them is heard by the turrets (CollectLootEvent). A dropped item's object goes.
    /// </summary>
    private void onCollectContainer(CollectContainerEvent e)
    {
        LootContainer container = e.Container;
        if (ended || mission == null || container == null || container.Loot == null)
        {
            return;
        }
        foreach (MissionReward reward in container.Loot.Rewards.Where(r => r != null))
        {
            mission.LootPickedUp.Add(reward);
            if (reward == primaryLoot)
            {
                primaryLootCollected = true;
            }
            Debug.LogFormat("collected {0} from {1}", reward.NameDisplay, container.Name);
        }
        Events.instance.Raise(new CollectLootEvent { Container = container });
        container.Loot = null;
        if (container is LootDrop)
        {
            Destroy(container.gameObject);
        }
        evaluateSteps();
    }

    /// <summary>
    /// The companion talked to joins the squad: it fights with it and goes home with it.
    /// </summary>
    private void onAddCompanion(AddCompanionEvent e)
    {
        Character joining = e.Character;
        if (ended || mission == null || joining == null || companions.Contains(joining))
        {
            return;
        }
        companions.Add(joining);
        joining.IsCompanion = false;
        joining.Tag = Tags.player;
        mission.LootPickedUp.Add(primaryLoot != null && primaryLoot.Character == joining ? primaryLoot : new MissionReward { Type = MissionReward.RewardType.Character, Character = joining });
        Debug.LogFormat("{0} joins the squad", joining.Name);
        if (BattleManager.InBattle)
        {
            Events.instance.Raise(new JoinBattleEvent { Character = joining });
        }
        evaluateSteps();
    }

    /// <summary>
    /// The merchant met in the arena opens the shop (MerchantDisplayMgr); finding it was the goal.
    /// </summary>
    private void onShowMerchant(ShowMerchantEvent e)
    {
        merchantFound = true;
        evaluateSteps();
    }

    private void onMissionStepEvaluate(MissionStepEvaluateEvent e)
    {
        evaluateSteps();
    }

    private void onTacticalCompleted(TacticalCompletedEvent e)
    {
        evaluateSteps();
    }

    /// <summary>
    /// Moves the scenario past every step whose work is done; a new step gets its goal object and
    /// is announced (MissionStepStartEvent). The ways out follow.
    /// </summary>
    private void evaluateSteps()
    {
        if (ended || mission == null || mission.Scenario == null)
        {
            return;
        }
        while (isStepDone(mission.CurrentStep))
        {
            mission.Scenario.IncrementStep();
        }
        updateExits();
        if (lastStep != mission.CurrentStep)
        {
            lastStep = mission.CurrentStep;
            Debug.LogFormat("mission step {0}: {1}", mission.CurrentStep, mission.CurrentGoal);
            spawnGoalObject(mission.CurrentStep);
            Events.instance.Raise(new MissionStepStartEvent { Mission = mission });
        }
    }

    /// <summary>
    /// Eliminate: no enemy left. Nodes: every node activated. Goal: the goal activated. Find,
    /// Investigate: the merchant met (when the arena has one), else the primary loot collected or
    /// the companion joined (nothing to find, done).
    /// Escort: the companion joined. FindSub is done by entering the sub (onEnterSubComplete);
    /// Escape is the last step.
    /// </summary>
    private bool isStepDone(Scenario.Goal step)
    {
        ScenarioNode[] nodes = FindObjectsOfType<ScenarioNode>();
        switch (step)
        {
            case Scenario.Goal.Eliminate:
                return mission.TacticalCompleted || !ArenaManager.GetEnemies(Tags.player).Any(c => !c.Dead && c.IsEnemyCharacter);
            case Scenario.Goal.Nodes:
                return nodes.Where(n => !n.IsGoal && !n.IsLock).All(n => n.IsActivated);
            case Scenario.Goal.Goal:
                return nodes.Where(n => n.IsGoal).All(n => n.IsActivated);
            case Scenario.Goal.Find:
            case Scenario.Goal.Investigate:
            case Scenario.Goal.InvestigateSignal:
                if (GameObject.FindGameObjectsWithTag(Tags.merchant).Length > 0)
                {
                    return merchantFound;
                }
                return primaryLootCollected || companions.Count > 0 || (primaryLoot == null && companion == null);
            case Scenario.Goal.Escort:
                return companions.Any(c => !c.Dead) || companion == null;
            default:
                return false;
        }
    }

    private void onStartTurn(StartTurnEvent e)
    {
        updateExits();
    }

    private void onDeath(DeathEvent e)
    {
        updateExits();
    }

    private bool isSquadAlive
    {
        get { return GameState.Team != null && GameState.Team.Any(c => !c.Dead); }
    }

    /// <summary>
    /// Evac once the goal is done (the Escape step), abort before it, leave once the squad is
    /// down; none once the mission has ended.
    /// </summary>
    private void updateExits()
    {
        bool running = !ended && mission != null && mission.Scenario != null;
        CanEvac = running && isSquadAlive && mission.CurrentStep == Scenario.Goal.Escape;
        CanAbort = running && isSquadAlive && !CanEvac && !mission.IsTutorial;
        CanLeave = running && !isSquadAlive;
    }

    /// <summary>
    /// The squad's hits and kills, and the damage it dealt, for the summary.
    /// </summary>
    private void onDamage(DamageEvent e)
    {
        Character attacker = e.Attacker as Character;
        if (attacker == null && e.Attacker is AreaDamage)
        {
            attacker = ((AreaDamage)e.Attacker).Attacker as Character;
        }
        if (ended || attacker == null || !attacker.IsPlayerCharacter)
        {
            return;
        }
        foreach (KeyValuePair<IEntity, DamageEvent.DamageSummary> hit in e.Summaries)
        {
            Character target = hit.Key as Character;
            if (target == null || !target.IsEnemyCharacter || !hit.Value.IsHit)
            {
                continue;
            }
            hits[attacker] = (hits.ContainsKey(attacker) ? hits[attacker] : 0) + 1;
            damageDealt += hit.Value.Damage;
            if (target.Dead && !kills.Values.Any(k => k.Contains(target)))
            {
                if (!kills.ContainsKey(attacker))
                {
                    kills[attacker] = new List<Character>();
                }
                kills[attacker].Add(target);
            }
        }
    }

    /// <summary>
    /// The mission is over: the sub revives whom it can (SubReviveUI, in the mission end modal),
    /// then the summary shows (onReviveCompleted).
    /// </summary>
    private void endMission(Objective.Status status)
    {
        ended = true;
        endStatus = status;
        updateExits();
        Debug.LogFormat("mission ended: {0}", status);

        BattleSummaryModal summary = FindObjectOfType<BattleSummaryModal>();
        SubReviveUI revive = summary != null ? summary.GetComponentsInChildren<SubReviveUI>(true).FirstOrDefault() : null;
        if (revive != null && GameState.CurrentObjective != null)
        {
            revive.gameObject.SetActive(true);
        }
        else
        {
            onReviveCompleted(null);
        }
    }

    /// <summary>
    /// After the revives: what each squad member earned, the summary shown (BattleSummaryModal)
    /// and the stats (MissionSummaryEvent). Experience goes to the characters at once unless the
    /// mission may still be retried (then on leaving the arena).
    /// </summary>
    private void onReviveCompleted(ReviveCompletedEvent e)
    {
        if (!ended || summaryShown)
        {
            return;
        }
        summaryShown = true;
        StartCoroutine(showSummary());
    }

    private IEnumerator showSummary()
    {
        // The revive screen closes first (it may have completed while it was being shown).
        yield return null;
        BattleSummaryModal summary = FindObjectOfType<BattleSummaryModal>();
        SubReviveUI revive = summary != null ? summary.GetComponentsInChildren<SubReviveUI>(true).FirstOrDefault() : null;
        if (revive != null)
        {
            revive.gameObject.SetActive(false);
        }

        buildSummary();
        if (!Balancing.CanRetryMission)
        {
            applyExperience();
        }
        if (summary != null)
        {
            summary.SetMission(mission);
        }
    }

    private List<Character> squad
    {
        get { return GameState.Team.Concat(companions).Distinct().ToList(); }
    }

    private void buildSummary()
    {
        bool evacuated = endStatus == Objective.Status.Completed;
        mission.SummaryTitle = evacuated ? "Mission Complete" : endStatus == Objective.Status.Aborted ? "Mission Aborted" : "Mission Failed";
        mission.SummaryTitleColor = evacuated ? GameColors.Green : GameColors.Red;
        mission.SummarySubTitle = string.IsNullOrEmpty(mission.CodeName) ? mission.ScenarioName : string.Format("{0}: {1}", mission.CodeName, mission.ScenarioName);
        mission.ShowSummaryRewards = endStatus != Objective.Status.Failed;

        mission.Experiences.Clear();
        foreach (Character character in squad)
        {
            mission.Experiences[character] = getExperience(character);
        }

        List<Character> members = squad;
        int killCount = kills.Values.Sum(k => k.Count);
        Debug.LogFormat("summary: {0}, {1} kills, {2} lost, haul {3}", mission.SummaryTitle, killCount,
            members.Count(c => c.Dead), string.Join(", ", mission.LootPickedUp.Select(r => r.NameDisplay).ToArray()));
        foreach (KeyValuePair<Character, Mission.Experience> result in mission.Experiences)
        {
            Debug.LogFormat("{0}: base {1}, hits {2}, kills {3}, xp {4}{5}", result.Key.Name, result.Value.Base, result.Value.Hits,
                result.Value.Kills.Count, result.Value.XP, result.Key.Dead ? " (dead)" : "");
        }
        Events.instance.Raise(new MissionSummaryEvent
        {
            Kills = killCount,
            HatTricks = kills.Values.Count(k => k.Count >= 3),
            PlayersLost = members.Count(c => c.Dead),
            PlayersSurvived = members.Count(c => !c.Dead),
            Damage = damageDealt,
            Win = evacuated ? 1 : 0,
            SkipStats = mission.IsTutorial
        });
    }

    /// <summary>
    /// What the character earned: a survivor of an evacuated mission gets the base award (the
    /// mission's difficulty level times GameSettings.HitXpEarned), each hit GameSettings.HitXpEarned,
    /// each kill the enemy's XpEarned (a boss's is double); the sum times the character's
    /// XpMultiplier. The dead earn nothing.
    /// </summary>
    private Mission.Experience getExperience(Character character)
    {
        Mission.Experience experience = new Mission.Experience
        {
            Hits = hits.ContainsKey(character) ? hits[character] : 0,
            Kills = kills.ContainsKey(character) ? kills[character].ToList() : new List<Character>()
        };
        if (character.Dead)
        {
            return experience;
        }
        if (endStatus == Objective.Status.Completed)
        {
            experience.Base = Mathf.Max(1, (int)mission.DifficultyLevel) * GameSettings.HitXpEarned;
        }
        int earned = experience.Base + experience.Hits * GameSettings.HitXpEarned + experience.Kills.Sum(k => k.XpEarned);
        experience.XP = Mathf.RoundToInt(earned * character.XpMultiplier);
        return experience;
    }

    private void applyExperience()
    {
        if (experienceApplied)
        {
            return;
        }
        experienceApplied = true;
        foreach (KeyValuePair<Character, Mission.Experience> result in mission.Experiences)
        {
            result.Key.AddExperience(result.Value);
        }
    }

    /// <summary>
    /// Leaving the arena for the base settles the mission: the experience, the haul into the
    /// objective's inventory (equipment, credits, fuel for the sub, companions into the squad),
    /// the dead into its losses; an abort, a lost squad or the final mission's evac ends the
    /// objective (ObjectiveCompletedEvent); an evac completes the mission for the area map. The
    /// mission counts among those played (PlayerStats.Missions).
    /// </summary>
    private void onLoadScene(LoadSceneEvent e)
    {
        if (!ended || settled || e.Name == GameSettings.ArenaScene)
        {
            return;
        }
        settled = true;
        applyExperience();

        Objective objective = GameState.CurrentObjective;
        if (objective != null)
        {
            if (endStatus != Objective.Status.Failed)
            {
                foreach (MissionReward reward in mission.LootPickedUp)
                {
                    switch (reward.Type)
                    {
                        case MissionReward.RewardType.Equipment:
                            objective.Inventory.Equipment.Add(reward.Equipment);
                            break;
                        case MissionReward.RewardType.Credits:
                            objective.Inventory.Credits += reward.Credits;
                            break;
                        case MissionReward.RewardType.Fuel:
                            if (objective.Inventory.Sub != null)
                            {
                                objective.Inventory.Sub.Fuel += reward.Fuel;
                            }
                            break;
                        case MissionReward.RewardType.Character:
                            objective.Inventory.AddTeam(new List<Character> { reward.Character });
                            break;
                    }
                }
            }
            foreach (Character dead in objective.Inventory.Team.Where(c => c.Dead).ToList())
            {
                objective.Inventory.Team.Remove(dead);
                dead.ClearInventory();
                objective.Inventory.Lost.Add(dead);
            }
        }

        if (endStatus == Objective.Status.Completed)
        {
            mission.TacticalCompleted = true;
        }
        GameState.instance.SaveData.Inventory.Stats.Missions++;
        if (objective != null && (endStatus != Objective.Status.Completed || mission.IsFinalMission))
        {
            Events.instance.Raise(new ObjectiveCompletedEvent { Objective = objective, Status = endStatus });
        }
        Events.instance.Raise(new SaveStateEvent());
    }

    #endregion
}
