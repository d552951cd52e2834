/*
 * Holds per-mission scenario state: it resolves a ScenarioAsset, derives the ordered goal steps
 * from the encounter outcome, tracks the current step, and supplies rooms, spawn patterns, prefabs
 * and message text. Most accessors prefer the asset's value and fall back to locally set fields
 * only when no asset is resolved. Assigning Mission copies type, difficulty and outcome and links
 * the mission back to this scenario. Setting EncounterOutcome picks the matching asset and clears
 * the cached steps so they rebuild. Message accessors read the asset without a null check, so they
 * need an asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Scenario
{
    public enum Goal
    {
        None, Find, Escape, Escort, Eliminate, Nodes, Goal, Investigate, InvestigateSignal, FindSub
    }

    public enum NodeDefault
    {
        None, Enabled, Disabled
    }

    public enum SpawnPattern
    {
        None,
        NearLoot,
        FarLoot,
        PathLoot,
        NearEntry,
        NearExit,
        NearGoal,
        NearNodes,
        Random,
        Distributed,
        NearCell,
        FarCell,
        NearBoss,
        FarBoss,
        NearUnlock,
        FarEntry,
        BetweenEntryBoss,
        BetweenEntryLoot,
        BetweenGoalLoot,
        BetweenEntryCell,
        NearSub,
        NearEnemy,
    }

    /// <summary>
    /// Uses the intro text of the first step; Steps always has at least one element, but an asset
    /// is required for the placeholder replacement.
    /// </summary>
    public string Name
    {
        get
        {
            var step = Steps.First();
            return GetIntroMessage(step);
        }
    }
    public int LevelSeed
    {
        get
        {
            // Seeded lazily from the current UTC tick count cast to int, which keeps only the low
            // 32 bits and can be negative; the value then stays fixed until assigned.
            if (_levelSeed == null)
            {
                _levelSeed = (int)DateTime.UtcNow.Ticks;
            }
            return _levelSeed.Value;
        }
        set { _levelSeed = value; }
    }
    [SerializeField]
    private int? _levelSeed;
    [SerializeField]
    private MissionEncounter.Outcome encounterOutcome = MissionEncounter.Outcome.None;
    public MissionEncounter.Outcome EncounterOutcome
    {
        get
        {
            // A local outcome of None defers to the asset's own encounter.
            if (encounterOutcome == MissionEncounter.Outcome.None && Asset != null)
            {
                return Asset.Encounter;
            }
            return encounterOutcome;
        }
        set
        {
            // Takes the first asset with this encounter; if none matches, the Asset setter ignores
            // the null and the previously resolved asset stays.
            Asset = AssetFinder.AllScenarios.FirstOrDefault(s => s.Encounter == value);
            encounterOutcome = value;
            // Clears the cached steps so the next read of Steps rebuilds them for the new outcome.
            steps = null;
        }
    }
    public MissionType MissionType;
    public Mission.Difficulty Difficulty;
    public Mission Mission
    {
        set
        {
            MissionType = value.MissionType;
            Difficulty = value.DifficultyLevel;
            // Set after type and difficulty and before the back-link, and it also picks the asset.
            EncounterOutcome = value.EncounterOutcome.Outcome;
            value.Scenario = this;
        }
    }
    public NodeDefault NodeDefaultState
    {
        get
        {
            if (Asset != null && Asset.NodeDefault != NodeDefault.None)
            {
                return Asset.NodeDefault;
            }
            return NodeDefault.None;
        }
    }
    public string NodeName
    {
        get
        {
            return Asset.NodeName;
        }
    }
    [SerializeField]
    private string scenarioAssetId;
    private ScenarioAsset _asset;
    /// <summary>
    /// Resolved lazily from the stored ID, so after deserialization the asset reloads on first
    /// access. Assigning null is ignored and keeps the current asset.
    /// </summary>
    public ScenarioAsset Asset
    {
        private get
        {
            if (_asset == null && !string.IsNullOrEmpty(scenarioAssetId))
            {
                _asset = AssetFinder.AllScenarios.FirstOrDefault(s => s.ID == scenarioAssetId);
            }
            return _asset;
        }
        set
        {
            if (value != null)
            {
                scenarioAssetId = value.ID;
                _asset = value;
            }
        }
    }
    public int StepIndex;
    public Goal CurrentStep
    {
        get
        {
            if (Steps != null)
            {
                // ElementAtOrDefault yields Goal.None, the enum's first value, once StepIndex runs
                // past the last step.
                return Steps.ElementAtOrDefault(StepIndex);
            }
            return Goal.None;
        }
        set
        {
            if (Steps.Contains(value))
            {
                // Array.IndexOf picks the first occurrence, so a goal listed twice always maps to
                // its earlier index.
                StepIndex = Array.IndexOf(Steps, value);
            }
            else
            {
                Debug.LogError("Unable to set step to " + value);
            }
        }
    }
    
    private Goal[] steps;
    /// <summary>
    /// Built from the encounter outcome and cached until the outcome is set again. Every sequence
    /// ends with Escape, which StartEvac relies on.
    /// </summary>
    public Goal[] Steps
    {
        get
        {
            if (steps == null)
            {
                // The local list shadows the field until it is stored into this.steps below.
                var steps = new List<Goal>();
                Debug.LogFormat("create steps for {0}",EncounterOutcome.ToString());
                switch (EncounterOutcome)
                {
                    case MissionEncounter.Outcome.ShipToShip:
                    case MissionEncounter.Outcome.Eliminate:
                    case MissionEncounter.Outcome.Boss:
                        steps.Add(Goal.Eliminate);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.FindSub:
                        steps.Add(Goal.FindSub);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.FindItemIntel:
                    case MissionEncounter.Outcome.FindMerchant:
                        steps.Add(Goal.Find);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.FindMerchantHostage:
                    case MissionEncounter.Outcome.HostageIntel:
                        steps.Add(Goal.Find);
                        steps.Add(Goal.Escort);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.FindItem:
                    case MissionEncounter.Outcome.FindIntel:
                    case MissionEncounter.Outcome.FindQuestItem:
                        steps.Add(Goal.Investigate);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.Hostage:
                        steps.Add(Goal.Find);
                        steps.Add(Goal.Escort);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.DistressSignalTrap:
                        steps.Add(Goal.InvestigateSignal);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.DistressSignal:
                        steps.Add(Goal.InvestigateSignal);
                        steps.Add(Goal.Escort);
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.Trap:
                        steps.Add(Goal.Escape);
                        break;
                    case MissionEncounter.Outcome.ComputerHack:
                    case MissionEncounter.Outcome.ComputerPowerUp:
                    case MissionEncounter.Outcome.ReactorShutDown:
                    case MissionEncounter.Outcome.ReactorEnable:
                    case MissionEncounter.Outcome.ReactorGeo:
                    case MissionEncounter.Outcome.Bomb:
                    case MissionEncounter.Outcome.BombDispose:
                    case MissionEncounter.Outcome.AndroidUnlock:
                        steps.Add(Goal.Nodes);
                        steps.Add(Goal.Goal);
                        steps.Add(Goal.Escape);
                        break;
                    // Any outcome not listed, including None, gets Eliminate then Escape.
                    default:
                        steps.Add(Goal.Eliminate);
                        steps.Add(Goal.Escape);
                        break;
                }

                this.steps = steps.ToArray();
            }

            return this.steps;
        }
    }
    public void IncrementStep()
    {
        // No upper bound; stepping past the end makes CurrentStep read as None.
        StepIndex++;
    }

    public void StartEvac()
    {
        StepIndex = Steps.Length - 1;
    }

    private ProceduralMap.RoomLocation _entryRoomLocation;
    /// <summary>
    /// The asset's room wins whenever one is resolved, so a value set here only shows when there is
    /// no asset; Exit and Loot work the same way.
    /// </summary>
    public ProceduralMap.RoomLocation EntryRoomLocation
    {
        get
        {
            if (Asset == null)
            {
                return _entryRoomLocation;
            }
            return Asset.EntryRoom;
        }
        set
        {
            _entryRoomLocation = value;
        }
    }

    private ProceduralMap.RoomLocation _exitRoomLocation;
    public ProceduralMap.RoomLocation ExitRoomLocation
    {
        get
        {
            if (Asset == null)
            {
                return _exitRoomLocation;
            }
            return Asset.ExitRoom;
        }
        set
        {
            _exitRoomLocation = value;
        }
    }

    private ProceduralMap.RoomLocation _lootRoomLocation;
    public ProceduralMap.RoomLocation LootRoomLocation
    {
        get
        {
            if (Asset == null)
            {
                return _lootRoomLocation;
            }
            return Asset.PrimaryLootRoom;
        }
        set
        {
            _lootRoomLocation = value;
        }
    }

    public string GoalErrorMessage
    {
        get
        {
            // {1} is used twice and {2} is pluralised by appending "s"; for example GoalName
            // "Reactor", GoalVerb "Disable" and NodeName "Console" give "You must Disable all
            // Consoles before you Disable the Reactor".
            return string.Format("You must {1} all {2}s before you {1} the {0}", Asset.GoalName, Asset.GoalVerb, Asset.NodeName);
        }
    }

    public string GetNodeUnlockedMessage(IUnlockable node)
    {
        return Asset.UnlockMessage;
    }
    /// <summary>
    /// A goal takes priority over a lock, and a lock over a plain node.
    /// </summary>
    public string GetNodeSpottedMessage(IActivateable node)
    {
        if (node.IsGoal)
        {
            return string.Format("{0} Spotted", Asset.GoalName);
        }
        else if (node.IsLock)
        {
            return string.Format("{0} Spotted", Asset.UnlockName);
        }
        else
        {
            return string.Format("{0} Spotted", Asset.NodeName);
        }
    }
    
    public string GetDialogId()
    {
        // Reads the raw field, not the property, so the asset's encounter fallback does not apply
        // here; other outcomes give an empty string.
        switch (encounterOutcome)
        {
            case MissionEncounter.Outcome.Hostage:
            case MissionEncounter.Outcome.HostageIntel:
                return "hostage";
            case MissionEncounter.Outcome.DistressSignal:
                return "signal";
            default:
                return "";
        }
    }
    /// <summary>
    /// Picks a template per goal and fills {verb}, {goal} and {node} from the asset; for example
    /// Nodes with GoalVerb "Hack" and NodeName "Terminal" gives "Hack all Terminals". Goals not
    /// listed give an empty string.
    /// </summary>
    public string GetIntroMessage(Goal goal)
    {
        var message = "";
        switch (goal)
        {
            case Goal.Find:
            case Goal.FindSub:
                message = "{verb} the {goal}";
                break;
            case Goal.Escape:
                if (EncounterOutcome == MissionEncounter.Outcome.ShipToShip)
                {
                    message = "Evacuate";
                }
                else
                {
                    message = "Evacuate Facility";
                }
                break;
            case Goal.Escort:
                message = "Escort the Civilian";
                break;
            case Goal.Eliminate:
                message = "Eliminate Hostiles";
                break;
            case Goal.Nodes:
                message = "{verb} all {node}s";
                break;
            case Goal.Goal:
                message = "{verb} {goal}";
                break;
            case Goal.Investigate:
                message = "Investigate Facility";
                break;
            case Goal.InvestigateSignal:
                message = "Investigate Signal";
                break;
            default:
                break;
        }
        message = message.Replace("{verb}", Asset.GoalVerb);
        message = message.Replace("{goal}", Asset.GoalName);
        message = message.Replace("{node}", Asset.NodeName);
        return message;
    }

    public SpawnPattern GoalSpawnPattern
    {
        get
        {
            if (Asset == null)
            {
                return _goalSpawnPattern;
            }
            return Asset.GoalSpawn;
        }
        set
        {
            _goalSpawnPattern = value;
        }
    }

    private SpawnPattern _goalSpawnPattern;

    public SpawnPattern EnemySpawnPattern
    {
        get
        {
            if (Asset == null)
            {
                return _enemySpawnPattern;
            }
            return Asset.EnemySpawn;
        }
        set
        {
            _enemySpawnPattern = value;
        }
    }
    private SpawnPattern _enemySpawnPattern;
    public SpawnPattern TurretSpawnPattern
    {
        get
        {
            if (Asset == null)
            {
                return _turretSpawnPattern;
            }
            // Random.Range(0, 100) returns 0 to 99, so above 55 is 44 of 100 values and above 50
            // is 49 of 100. A NearEntry asset therefore stays NearEntry about 56% of the time,
            // becomes NearLoot about 21.6% and NearEnemy about 22.4%. Each read rolls again, so
            // callers should read it once.
            if (Asset.TurretSpawn == SpawnPattern.NearEntry && UnityEngine.Random.Range(0, 100) > 55)
            {
                if (UnityEngine.Random.Range(0, 100) > 50)
                {
                    return SpawnPattern.NearLoot;
                }
                else
                {
                    return SpawnPattern.NearEnemy;
                }
            }
            return Asset.TurretSpawn;
        }
        set
        {
            _turretSpawnPattern = value;
        }
    }
    private SpawnPattern _turretSpawnPattern;

    public SpawnPattern NodeSpawnPattern
    {
        get
        {
            if (Asset == null)
            {
                return _nodeSpawnPattern;
            }
            return Asset.NodeSpawn;
        }
        set
        {
            _nodeSpawnPattern = value;
        }
    }
    private SpawnPattern _nodeSpawnPattern;

    public SpawnPattern UnlockSpawnPattern
    {
        get
        {
            if (Asset == null)
            {
                return _unlockSpawnPattern;
            }
            return Asset.UnlockSpawn;
        }
        set
        {
            _unlockSpawnPattern = value;
        }
    }
    private SpawnPattern _unlockSpawnPattern;
    /// <summary>
    /// All four prefab accessors return null when no asset is resolved.
    /// </summary>
    public GameObject GoalPrefab
    {
        get
        {
            if (Asset != null)
            {
                return Asset.GoalPrefab;
            }
            return null;
        }
    }
    public GameObject NodePrefab
    {
        get
        {
            if (Asset != null)
            {
                return Asset.NodePrefab;
            }
            return null;
        }
    }
    public GameObject UnlockPrefab
    {
        get
        {
            if (Asset != null)
            {
                return Asset.UnlockPrefab;
            }
            return null;
        }
    }
    public GameObject DoorPrefab
    {
        get
        {
            if (Asset != null)
            {
                return Asset.DoorPrefab;
            }
            return null;
        }
    }

    private bool? _hasTurrets;
    public bool HasTurrets
    {
        get
        {
            if (_hasTurrets == null)
            {
                // Computed on the first read and cached; later outcome or asset changes do not
                // update it unless it is assigned.
                _hasTurrets = DoesNodeTriggerTurrets || DoesGoalTriggerTurrets;
            }
            return _hasTurrets.Value;
        }
        set { _hasTurrets = value; }
    }

    private bool? _isLocked;
    public bool IsLocked
    {
        get
        {
            if (_isLocked == null)
            {
                // Defaults to the hostage check on the first read, then stays cached like
                // HasTurrets.
                _isLocked = IsHostage;
            }
            return _isLocked.Value;
        }
        set { _isLocked = value; }
    }
    public bool IsHostage
    {
        get
        {
            // Uses the EncounterOutcome property, so an asset's encounter counts when no local
            // outcome is set.
            return new[]{
                MissionEncounter.Outcome.Hostage,
                MissionEncounter.Outcome.HostageIntel,
                MissionEncounter.Outcome.DistressSignal,
                MissionEncounter.Outcome.DistressSignalTrap,
                MissionEncounter.Outcome.FindMerchantHostage
            }.Contains(EncounterOutcome);
        }
    }
    public bool IsBoss
    {
        get
        {
            return EncounterOutcome == MissionEncounter.Outcome.Boss;
        }
    }

    private bool? doesNodeTriggerTurrets;
    public bool DoesNodeTriggerTurrets
    {
        get
        {
            // A null override defers to the asset flag; with no asset the result is false.
            // MapShowNodes works the same way.
            return doesNodeTriggerTurrets == null ? (Asset != null && Asset.DoesNodeTriggerTurrets) : doesNodeTriggerTurrets.Value;
        }
    }

    private bool? doesGoalTriggerTurrets;
    public bool DoesGoalTriggerTurrets
    {
        get
        {
            return doesGoalTriggerTurrets == null ? (Asset != null && Asset.DoesGoalTriggerTurrets) : doesGoalTriggerTurrets.Value;
        }
    }

    private bool? mapShowNodes;
    public bool MapShowNodes
    {
        get
        {
            return mapShowNodes == null ? (Asset != null && Asset.MapShowNodes) : mapShowNodes.Value;
        }
    }
}
