/*
 * Connects game events to GOG Galaxy achievements and stats. Awake keeps one persistent instance,
 * points a set of delegates (update, destroy, trigger, track stat, reset, check list) at
 * GOG-backed methods and starts a GalaxyManager session; a duplicate instance points them at
 * logging-only stubs and destroys itself. Handlers registered in OnEnable turn level-ups, mission
 * summaries, purchases, objective completions and named achievement events into achievement IDs
 * and stat deltas, and all writes go through those delegates. A repair event recomputes
 * achievements and the casualties stat from saved state and sends whatever the server lacks. GOG
 * writes are skipped unless the session is fully initialized and signed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// GOG
public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// The surviving singleton, set by the first Awake and compared against by every later one.
    /// </summary>
    public static AchievementsManager instance;
    public uint AppId;

    /// <summary>
    /// Passed to GalaxyManager.Setup in GogInit.
    /// </summary>
    public string gogClientId;
    public string gogClientSecret;

    private bool isInitialized = false;

    /// <summary>
    /// Only the first instance survives scene loads. A later duplicate binds only the logging
    /// delegates, destroys itself and returns early, so it never starts a second GOG session.
    /// </summary>
    private void Awake()
    {
        // manage singleton
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            nullBindDelegates();
            Destroy(gameObject);
            return;
        }

        Debug.Log("Use GOG API");
        // Delegates are bound before GogInit, so if Setup throws, Update and OnDestroy still have
        // targets; the GOG methods then do nothing while isGogAvailable is false.
        GogBindDelegates();
        GogInit();
    }

    /// <summary>
    /// Update and OnDestroy invoke these without null checks, so Awake must bind one set or the
    /// other before either runs; the duplicate path binds stubs because Destroy still leads to
    /// OnDestroy.
    /// </summary>
    private delegate void APIConnection();
    private APIConnection updateAPIConnection;
    private APIConnection destroyAPIConnection;
    public delegate void TriggerAchievementDelegate(string apiName);
    public TriggerAchievementDelegate TriggerAchievement;
    public delegate void TrackAchievementStatDelegate(string statApiName, int statDelta);
    public TrackAchievementStatDelegate TrackAchievementStat;
    public delegate void AchivementsDelegate();
    public AchivementsDelegate ResetAchivementsAndStats;
    public AchivementsDelegate CheckAchievementList;

    private void Update()
    {
        updateAPIConnection();
    }

    private void OnDestroy()
    {
        destroyAPIConnection();
    }

    /// <summary>
    /// Only logs and defers the checks to a coroutine.
    /// </summary>
    private void checkLevelUpAchievements(GameEvents.LevelUpEvent e)
    {
        Debug.Log("checkLevelUpAchievements " + e.NewClass + "   " + e.StatsChange.Class);

        StartCoroutine(checkLevelUpAsync(e));
    }

    private IEnumerator checkLevelUpAsync(GameEvents.LevelUpEvent e)
    {
        // Waits one frame, so the stats and class points read below are those present on the next
        // frame, not at the moment the event was raised.
        yield return null;
        checkCharacterStatAchievements(e.Character);

        // Maps the class enum to the achievement ID suffix; Swashbuckler uses "SWASH", and any
        // class not listed triggers nothing.
        switch (e.StatsChange.Class)
        {
            case Character.ClassType.Assault:
                checkClassAchievements("ASSAULT", e.Character, e.NewClass);
                break;
            case Character.ClassType.Deadeye:
                checkClassAchievements("DEADEYE", e.Character, e.NewClass);
                break;
            case Character.ClassType.Saboteur:
                checkClassAchievements("SABOTEUR", e.Character, e.NewClass);
                break;
            case Character.ClassType.Soldier:
                checkClassAchievements("SOLDIER", e.Character, e.NewClass);
                break;
            case Character.ClassType.Warden:
                checkClassAchievements("WARDEN", e.Character, e.NewClass);
                break;
            case Character.ClassType.Wildcat:
                checkClassAchievements("WILDCAT", e.Character, e.NewClass);
                break;
            case Character.ClassType.Wrecker:
                checkClassAchievements("WRECKER", e.Character, e.NewClass);
                break;
            case Character.ClassType.Butcher:
                checkClassAchievements("BUTCHER", e.Character, e.NewClass);
                break;
            case Character.ClassType.Swashbuckler:
                checkClassAchievements("SWASH", e.Character, e.NewClass);
                break;
        }
    }

    /// <summary>
    /// CLASS_UNLOCK_ needs a new class and at least one point; CLASS_MAX_ needs 5 or more points.
    /// With isNewClass true and 5 points, both fire in the same call.
    /// </summary>
    private void checkClassAchievements(string className, Character character, bool isNewClass)
    {
        className = className.ToUpper();

        if (isNewClass && character.Stats.ClassPoints > 0)
        {
            TriggerAchievement("CLASS_UNLOCK_" + className);
        }

        int classPoints = character.Stats.ClassPoints;
        const int maxClassPoints = 5;
        if (classPoints > 0 && classPoints >= maxClassPoints)
        {
            TriggerAchievement("CLASS_MAX_" + className);
        }

    }

    private void checkCharacterStatAchievements(Character character)
    {
        if (isCharacterStatMaxed(character, PlayerStat.Type.Constitution))
        {
            TriggerAchievement("STAT_MAX_CONSTITUTION");
        }

        if (isCharacterStatMaxed(character, PlayerStat.Type.Awareness))
        {
            TriggerAchievement("STAT_MAX_AWARENESS");
        }

        if (isCharacterStatMaxed(character, PlayerStat.Type.Reaction))
        {
            TriggerAchievement("STAT_MAX_REACTION");
        }

        if (isCharacterStatMaxed(character, PlayerStat.Type.Speed))
        {
            TriggerAchievement("STAT_MAX_SPEED");
        }

        if (isCharacterStatMaxed(character, PlayerStat.Type.Grit))
        {
            TriggerAchievement("STAT_MAX_GRIT");
        }
    }

    /// <summary>
    /// A stat counts as maxed at 5 or above; the repair pass reuses this so both paths agree.
    /// </summary>
    private bool isCharacterStatMaxed(Character character, PlayerStat.Type stat)
    {
        const int maxStat = 5;
        return character.GetStatValue(stat) >= maxStat;
    }

    /// <summary>
    /// Stats receive deltas, not totals: GogTrackAchievementStat adds each value to the server
    /// count. Every summary adds 1 to exactly one of mission_wins or mission_losses.
    /// </summary>
    private void checkStatAchievements(GameEvents.MissionSummaryEvent e)
    {
        if (e.SkipStats)
        {
            return;
        }

        Debug.Log("checkStatAchievements");

        TrackAchievementStat("enemy_kills", e.Kills);
        TrackAchievementStat("hat_tricks", e.HatTricks);
        TrackAchievementStat("casualties", e.PlayersLost);
        TrackAchievementStat("damage_dealt", e.Damage);


        if (e.Win > 0)
        {
            TrackAchievementStat("mission_wins", 1);
        }
        else
        {
            TrackAchievementStat("mission_losses", 1);
        }

        // A win with one survivor gives SOLO_COMMANDO if no one was lost, otherwise
        // LAST_ONE_STANDING; for example 1 survivor and 2 lost gives LAST_ONE_STANDING.
        if (e.PlayersSurvived == 1 && e.Win > 0)
        {
            if (e.PlayersLost == 0)
            {
                TriggerAchievement("SOLO_COMMANDO");
            }
            else
            {
                TriggerAchievement("LAST_ONE_STANDING");
            }
        }
    }

    private void checkAchievementsForPurchase(GameEvents.BuyPurchaseableEvent e)
    {
        // Only purchases that are a Character and not a merc trigger the achievement; other
        // purchaseables fall through.
        Character character = e.Purchaseable as Character;

        if (character != null)
        {
            if (!character.IsMerc)
            {
                TriggerAchievement("FREE_SLAVE_X_ONE");
            }
        }

    }

    private void checkAchievementEvent(GameEvents.GameAchievementEvent e)
    {
        // Uppercased so the event ID matches the stored asset IDs, which GogTriggerAchievement
        // checks with an exact, case-sensitive comparison.
        TriggerAchievement(e.eventId.ToUpper());
    }

    private void onObjectiveCompleted(GameEvents.ObjectiveCompletedEvent e)
    {
        processObjective(e.Objective, e.Status);
    }

    /// <summary>
    /// Shared by live completions and the repair replay of saved objectives. Story IDs use the
    /// asset's ZoneLevel, while Plasma and Sub use the zone's UnlockLevel; a Plasma objective in a
    /// zone with UnlockLevel 3 gives "PLASMA_3". Other reward types and statuses other than
    /// Completed do nothing.
    /// </summary>
    private void processObjective(Objective objective, Objective.Status status)
    {
        if (status != Objective.Status.Completed)
        {
            return;
        }
        switch (objective.Asset.Reward)
        {
            case Objective.RewardType.Story:
                if (TriggerAchievement != null)
                    TriggerAchievement($"OBJ_{objective.Asset.ZoneLevel}");
                break;
            case Objective.RewardType.Plasma:
                if (TriggerAchievement != null)
                    TriggerAchievement($"PLASMA_{objective.Zone.UnlockLevel}");
                break;
            case Objective.RewardType.Sub:
                if (TriggerAchievement != null)
                    TriggerAchievement($"SUB_{objective.Zone.UnlockLevel}");
                break;
        }
    }

    /// <summary>
    /// Needs a live signed-in session because the checks below read server state directly through
    /// gogStats.
    /// </summary>
    private void onRepairAchievements(GameEvents.RepairAchievementsEvent e)
    {
        if (!isGogAvailable || !gog.IsSignedIn())
        {
            return;
        }

        List<Character> team = GameState.BaseInventory.Team;
        IEnumerable<Character> lost = GameState.BaseInventory.Lost;
        if (GameState.CurrentObjective != null)
        {
            // Union drops characters present in both lists, so one character lost in both is
            // counted once in casualties.
            lost = lost.Union(GameState.CurrentObjective.Inventory.Lost);
        }

        const string casualtiesStatId = "casualties";
        // Brings the server casualties count up to the local lost count; it is never lowered.
        repairStat(casualtiesStatId, lost.Count());

        // Checks everyone on the team plus everyone lost. Class maxima here use GetStatValue for
        // the class type, not Stats.ClassPoints as the live level-up path does.
        foreach (Character character in team.Union(lost))
        {
            repairAchievement("STAT_MAX_CONSTITUTION", () => { return isCharacterStatMaxed(character, PlayerStat.Type.Constitution); });
            repairAchievement("STAT_MAX_AWARENESS", () => { return isCharacterStatMaxed(character, PlayerStat.Type.Awareness); });
            repairAchievement("STAT_MAX_REACTION", () => { return isCharacterStatMaxed(character, PlayerStat.Type.Reaction); });
            repairAchievement("STAT_MAX_SPEED", () => { return isCharacterStatMaxed(character, PlayerStat.Type.Speed); });
            repairAchievement("STAT_MAX_GRIT", () => { return isCharacterStatMaxed(character, PlayerStat.Type.Grit); });

            repairAchievement("CLASS_MAX_ASSAULT", () => { return character.GetStatValue(Character.ClassType.Assault) >= 5; });
            repairAchievement("CLASS_MAX_DEADEYE", () => { return character.GetStatValue(Character.ClassType.Deadeye) >= 5; });
            repairAchievement("CLASS_MAX_SABOTEUR", () => { return character.GetStatValue(Character.ClassType.Saboteur) >= 5; });
            repairAchievement("CLASS_MAX_SOLDIER", () => { return character.GetStatValue(Character.ClassType.Soldier) >= 5; });
            repairAchievement("CLASS_MAX_WARDEN", () => { return character.GetStatValue(Character.ClassType.Warden) >= 5; });
            repairAchievement("CLASS_MAX_WILDCAT", () => { return character.GetStatValue(Character.ClassType.Wildcat) >= 5; });
            repairAchievement("CLASS_MAX_WRECKER", () => { return character.GetStatValue(Character.ClassType.Wrecker) >= 5; });
            repairAchievement("CLASS_MAX_SWASH", () => { return character.GetStatValue(Character.ClassType.Swashbuckler) >= 5; });
            repairAchievement("CLASS_MAX_BUTCHER", () => { return character.GetStatValue(Character.ClassType.Butcher) >= 5; });
        }

        // check mission completions
        if (GameState.instance != null
            && GameState.instance.SaveData != null
            && GameState.instance.SaveData.WorldMap != null
            && GameState.instance.SaveData.WorldMap.PreviousObjectives != null)
        {
            // Replays every saved objective through the live handler; processObjective ignores
            // anything not Completed.
            foreach (Objective obj in GameState.instance.SaveData.WorldMap.PreviousObjectives)
            {
                processObjective(obj, obj.ObjectiveStatus);
            }
        }
    }

    /// <summary>
    /// The predicate is evaluated only when the server reports the achievement as not yet earned.
    /// </summary>
    private void repairAchievement(string achievementId, Func<bool> shouldHaveAchieved)
    {
        if (!IsAchieved(achievementId) && shouldHaveAchieved())
        {
            TriggerAchievement(achievementId);
        }
    }

    /// <summary>
    /// Server 4 and local 7 give a delta of 3, which GogTrackAchievementStat adds to reach 7; when
    /// the local value is equal or lower, nothing is sent.
    /// </summary>
    private void repairStat(string statId, int localValue)
    {
        int serverValue = GetStat(statId);
        if (localValue > serverValue)
        {
            int delta = localValue - serverValue;
            TrackAchievementStat(statId, delta);
        }
    }

    /// <summary>
    /// Listener registration follows the component's enabled state; each AddListener here has a
    /// matching RemoveListener in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.LevelUpEvent>(checkLevelUpAchievements);
        GameEvents.Events.instance.AddListener<GameEvents.MissionSummaryEvent>(checkStatAchievements);
        GameEvents.Events.instance.AddListener<GameEvents.GameAchievementEvent>(checkAchievementEvent);
        GameEvents.Events.instance.AddListener<GameEvents.BuyPurchaseableEvent>(checkAchievementsForPurchase);
        GameEvents.Events.instance.AddListener<GameEvents.RepairAchievementsEvent>(onRepairAchievements);
        GameEvents.Events.instance.AddListener<GameEvents.ObjectiveCompletedEvent>(onObjectiveCompleted);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.LevelUpEvent>(checkLevelUpAchievements);
        GameEvents.Events.instance.RemoveListener<GameEvents.MissionSummaryEvent>(checkStatAchievements);
        GameEvents.Events.instance.RemoveListener<GameEvents.GameAchievementEvent>(checkAchievementEvent);
        GameEvents.Events.instance.RemoveListener<GameEvents.BuyPurchaseableEvent>(checkAchievementsForPurchase);
        GameEvents.Events.instance.RemoveListener<GameEvents.RepairAchievementsEvent>(onRepairAchievements);
        GameEvents.Events.instance.RemoveListener<GameEvents.ObjectiveCompletedEvent>(onObjectiveCompleted);
    }

    /// <summary>
    /// Linear scan of the local achievement assets; true only on an exact ID match.
    /// </summary>
    public bool ValidateAchievementId(string Id)
    {
        foreach (AchievementAsset asset in AssetFinder.AllAchievements)
        {
            if (asset.ID == Id)
            {
                return true;
            }
        }

        return false;
    }

    public void DebugListStats()
    {
    }

    /// <summary>
    /// Reads the server directly and ignores the delegates; the only caller shown checks
    /// availability and sign-in first.
    /// </summary>
    int GetStat(string statId)
    {
        return gogStats.GetStatInt(statId);
    }

    bool IsAchieved(string achievementId)
    {
        return gogStats.GetAchievement(achievementId);
    }

    /// <summary>
    /// Logging-only stubs, so calls on a duplicate instance reach no GOG session.
    /// </summary>
    private void nullBindDelegates()
    {
        updateAPIConnection = () => { };
        destroyAPIConnection = () => { Debug.Log("NullAchievements: Destroy API Connection"); };
        TriggerAchievement = (string id) => { Debug.Log($"NullAchievements: Trigger Achievement '{id}'"); };
        TrackAchievementStat = (string id, int val) => { Debug.Log($"NullAchievements: Track Stat '{id}' val: {val}"); };
        ResetAchivementsAndStats = () => { Debug.Log("NullAchievements: Reset"); };
        CheckAchievementList = () => { Debug.Log("NullAchievements: Check Achievement List"); };
    }

    #region Gog Api

    /// <summary>
    /// Dereferences gog, which GogDestroy sets to null, so it is only usable after isGogAvailable
    /// has been checked.
    /// </summary>
    private StatsAndAchievements gogStats
    {
        get { return gog.StatsAndAchievements; }
    }

    private GalaxyManager gog;

    private void GogBindDelegates()
    {
        updateAPIConnection = GogUpdate;
        destroyAPIConnection = GogDestroy;
        TriggerAchievement = GogTriggerAchievement;
        TrackAchievementStat = GogTrackAchievementStat;
        ResetAchivementsAndStats = GogResetAchivementsAndStats;
        CheckAchievementList = GogCheckAchievementList;
    }

    private bool isGogAvailable
    {
        get { return gog != null && gog.GalaxyFullyInitialized; }
    }

    /// <summary>
    /// A failure is only logged; every later GOG call then depends on what isGogAvailable reports.
    /// </summary>
    private void GogInit()
    {
        try
        {
            gog = new GalaxyManager();
            gog.Setup(gameObject, gogClientId, gogClientSecret);
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Runs every frame through updateAPIConnection; exceptions are swallowed without logging.
    /// </summary>
    private void GogUpdate()
    {
        try
        {
            if (isGogAvailable)
            {
                gog.Update();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Disposes and clears gog only when the session had fully initialized.
    /// </summary>
    private void GogDestroy()
    {
        try
        {
            if (isGogAvailable)
            {
                gog.Dispose();
                gog = null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Order is sign-in check, then a local asset lookup, then the server write; an ID with no
    /// matching asset is logged as an error and never sent.
    /// </summary>
    public void GogTriggerAchievement(string apiName)
    {
        try
        {
            if (!isGogAvailable || !gog.IsSignedIn())
            {
                return;
            }

            Debug.LogFormat("TriggerAchievement\t{0}", apiName);

            if (!ValidateAchievementId(apiName))
            {
                Debug.LogError("No local achievement data exists with ID of " + apiName);
                return;
            }

            gogStats.SetAchievement(apiName);

        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }


    /// <summary>
    /// Read-modify-write: the delta is added to the server value, the sum is written back, and
    /// every asset tied to this stat whose MaxStat is reached is triggered. With enemy_kills at 98
    /// and a delta of 3, the value becomes 101, and an asset with MaxStat 100 fires.
    /// </summary>
    public void GogTrackAchievementStat(string statApiName, int statDelta)
    {
        try
        {
            if (!isGogAvailable || !gog.IsSignedIn())
            {
                return;
            }

            const string logFormat = "TrackAchievementStat {0}: {1}";

            int value = gogStats.GetStatInt(statApiName);

            value += statDelta;

            Debug.LogFormat(logFormat, statApiName, value);

            gogStats.SetStatInt(statApiName, value);


            foreach (AchievementAsset achievement in AssetFinder.AllAchievements)
            {
                if (achievement.Stat == statApiName)
                {
                    if (value >= achievement.MaxStat)
                    {
                        // Goes through the delegate, so the triggered ID is validated against
                        // local assets like any other.
                        TriggerAchievement(achievement.ID);
                    }
                }
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Wipes all server stats and achievements for the signed-in user; skipped if no session is
    /// available.
    /// </summary>
    public void GogResetAchivementsAndStats()
    {
        try
        {
            if (!isGogAvailable || !gog.IsSignedIn())
            {
                return;
            }
            gogStats.ResetStatsAndAchievements();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void GogCheckAchievementList()
    {
    }

    #endregion
}
