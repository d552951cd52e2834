using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using UnityEngine;

/// <summary>
/// A mission node on an area map: where it sits and what it links to, what it holds (scenario,
/// encounter outcome, rewards, enemies) and how it is built (facility, room set, theme). After it
/// is played it keeps the results shown on the summary. Its assets are saved by id and found
/// again after loading.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Mission : IScreenNode, IDisplay, ISerializable
{
    /// <summary>
    /// Ordered from easiest to hardest; Balancing compares the integer values.
    /// </summary>
    public enum Difficulty
    {
        None,
        Easy,
        Medium,
        Hard,
        Impossible,
        Insane
    }

    /// <summary>
    /// What one character earned on the mission: the base award, the hits landed, the enemies
    /// killed, and the XP they add up to.
    /// </summary>
    public class Experience
    {
        public int Base;
        public int Hits;
        public List<Character> Kills = new List<Character>();
        public int XP;
    }

    public string ID;

    /// <summary>
    /// The mission's name on the map (RandomGenerator.GetMissionName).
    /// </summary>
    public string CodeName;

    public Character.Faction Faction;

    public Difficulty DifficultyLevel;

    public MissionType MissionType;

    public int FuelRequired;

    /// <summary>
    /// Missions start locked; the area map unlocks the start and its neighbours.
    /// </summary>
    public bool Locked = true;

    public bool Failed;

    public bool TacticalCompleted;

    public Objective Objective;

    public Scenario Scenario;

    public MissionEncounter.ScriptOutcome EncounterOutcome;

    public List<MissionReward> Rewards = new List<MissionReward>();

    public List<MissionReward> LootPickedUp = new List<MissionReward>();

    [fsIgnore]
    public Dictionary<Character, Experience> Experiences = new Dictionary<Character, Experience>();

    public Theme Theme;

    public Color LightColor;

    public MissionAsset Asset;

    public FacilityAsset Facility;

    public RoomSetAsset RoomSetAsset;

    public List<CharacterAsset> EnemyRoomAssets = new List<CharacterAsset>();

    public List<CharacterAsset> SecondaryRoomAssets = new List<CharacterAsset>();

    public List<CharacterAsset> TurretRoomAssets = new List<CharacterAsset>();

    public CharacterAsset BossRoomAsset;

    public string ConfirmEncounterButtonText;

    public string SummaryTitle;

    public string SummarySubTitle;

    public Color SummaryTitleColor;

    public bool ShowSummaryRewards;

    [SerializeField]
    private bool completed;

    [SerializeField]
    private string[] nodeConnections = new string[0];

    [SerializeField]
    private Vector2 gridLocation;

    [SerializeField]
    private Vector2 position;

    [SerializeField]
    private string assetName;

    [SerializeField]
    private string facilityId;

    [SerializeField]
    private string roomSetId;

    [SerializeField]
    private string bossId;

    [SerializeField]
    private string[] enemyIds;

    [SerializeField]
    private string[] secondaryIds;

    [SerializeField]
    private string[] turretIds;

    /// <summary>
    /// The board cells uncovered from the fog in this visit; not saved.
    /// </summary>
    [NonSerialized]
    private HashSet<Vector3> explored;

    public bool IsTutorial
    {
        get { return MissionType == MissionType.Tutorial; }
    }

    public bool IsMerchant
    {
        get { return MissionType == MissionType.Merchant; }
    }

    public bool IsFinalMission
    {
        get { return MissionType == MissionType.Final; }
    }

    public bool IsBoss
    {
        get { return Scenario != null && Scenario.IsBoss; }
    }

    public bool IsDoorLocked
    {
        get { return Scenario != null && Scenario.IsLocked; }
    }

    /// <summary>
    /// Turrets are placed when the scenario has them and the difficulty allows them
    /// (Balancing.MissionsHaveTurrets).
    /// </summary>
    public bool HasTurrets
    {
        get { return Scenario != null && Scenario.HasTurrets && Balancing.MissionsHaveTurrets; }
    }

    /// <summary>
    /// True when the encounter ended in an outcome that is played out in the arena.
    /// </summary>
    public bool IsTactical
    {
        get { return EncounterOutcome != null && EncounterOutcome.Outcome != MissionEncounter.Outcome.None; }
    }

    public Scenario.Goal CurrentStep
    {
        get { return Scenario.CurrentStep; }
    }

    /// <summary>
    /// What the squad has to do now, e.g. "Hack all Terminals".
    /// </summary>
    public string CurrentGoal
    {
        get { return Scenario.GetIntroMessage(Scenario.CurrentStep); }
    }

    public string ScenarioName
    {
        get { return Scenario.Name; }
    }

    public string ScenarioDesc
    {
        get { return RandomGenerator.GetFacilityDescription(Faction, DifficultyLevel); }
    }

    public FactionAsset FactionAsset
    {
        get { return AssetFinder.AllFactions.FirstOrDefault(f => f.Faction == Faction); }
    }

    public DifficultyAsset DifficultyAsset
    {
        get { return AssetFinder.AllDifficulties.FirstOrDefault(d => d.Difficulty == DifficultyLevel); }
    }

    /// <summary>
    /// Whether the point has been uncovered from the fog: it is in the squad's sight now, or its
    /// cell was when the fog last cleared around the squad (Explore).
    /// </summary>
    public bool IsExplored(Vector3 point)
    {
        return IsVisible(point) || (explored != null && explored.Contains(cellOf(point)));
    }

    /// <summary>
    /// Whether the point is in the squad's current sight: a living player character has it within
    /// its visible range and line of sight.
    /// </summary>
    public bool IsVisible(Vector3 point)
    {
        return ArenaManager.GetTeam(Tags.player).Any(c => BoardManager.CanSee(c, point));
    }

    /// <summary>
    /// Clears the fog from every cell within the range of the point that lies in its line of
    /// sight.
    /// </summary>
    public void Explore(Vector3 from, float range)
    {
        if (explored == null)
        {
            explored = new HashSet<Vector3>();
        }
        int reach = Mathf.CeilToInt(range);
        for (int x = -reach; x <= reach; x++)
        {
            for (int y = -reach; y <= reach; y++)
            {
                Vector3 cell = cellOf(from + new Vector3(x, y, 0f));
                if (!explored.Contains(cell) && Vector3.Distance(from, cell) <= range && BoardManager.HasLineOfSight(from, cell))
                {
                    explored.Add(cell);
                }
            }
        }
    }

    private static Vector3 cellOf(Vector3 point)
    {
        Pathfinding.GraphNode node = AstarPath.active != null ? AstarPath.active.GetNearest(point).node : null;
        if (node != null)
        {
            return (Vector3)node.position;
        }
        return new Vector3(Mathf.Floor(point.x) + 0.5f, Mathf.Floor(point.y) + 0.5f, 0f);
    }

    #region IScreenNode
    public string NodeName
    {
        get { return ID; }
    }

    public string[] NodeConnections
    {
        get { return nodeConnections; }
        set { nodeConnections = value; }
    }

    public Vector2 Position
    {
        get { return position; }
        set { position = value; }
    }

    public Vector2 GridLocation
    {
        get { return gridLocation; }
        set { gridLocation = value; }
    }

    public Vector2 Direction { get; set; }

    public bool Completed
    {
        get { return completed; }
    }

    Objective IScreenNode.Objective
    {
        get { return Objective; }
    }

    public GameObject Object { get; set; }

    public void CompleteNode()
    {
        completed = true;
    }
    #endregion

    #region IDisplay
    public string NameDisplay
    {
        get { return CodeName; }
    }

    public string DescriptionDisplay
    {
        get { return ScenarioDesc; }
    }

    public string HelpDisplay
    {
        get { return ""; }
    }

    public Sprite IconDisplay
    {
        get { return Facility != null ? Facility.Icon : null; }
    }

    public Sprite IconLargeDisplay
    {
        get { return IconDisplay; }
    }

    /// <summary>
    /// Completed missions are muted; others are highlighted, as on the area map.
    /// </summary>
    public Color ColorDisplay
    {
        get { return Completed ? GameColors.Gray2 : GameColors.BlueBright; }
    }
    #endregion

    #region Room elements
    /// <summary>
    /// The prefabs of the facility's element sets of this type that are meant for the room type;
    /// none without a facility.
    /// </summary>
    public GameObject[] GetElements(RoomElementsAsset.Type type, Room.Type roomType)
    {
        if (Facility == null || Facility.Elements == null)
        {
            return new GameObject[0];
        }

        return Facility.Elements
            .Where(e => e != null && e.ElementType == type && e.RoomTypes != null && e.RoomTypes.Contains(roomType))
            .SelectMany(e => e.Prefabs ?? new GameObject[0])
            .ToArray();
    }

    public GameObject[] GetLootPrefabs(Room.Type roomType)
    {
        return GetElements(RoomElementsAsset.Type.Loot, roomType);
    }
    #endregion

    #region ISerializable
    public void OnSerializing()
    {
        assetName = Asset != null ? Asset.name : null;
        facilityId = Facility != null ? Facility.ID : null;
        roomSetId = RoomSetAsset != null ? RoomSetAsset.ID : null;
        bossId = BossRoomAsset != null ? BossRoomAsset.ID : null;
        enemyIds = characterIds(EnemyRoomAssets);
        secondaryIds = characterIds(SecondaryRoomAssets);
        turretIds = characterIds(TurretRoomAssets);
    }

    public void OnDeserialized()
    {
        Asset = AssetFinder.AllMissions.FirstOrDefault(m => m.name == assetName);
        Facility = AssetFinder.AllFacilities.FirstOrDefault(f => f.ID == facilityId);
        RoomSetAsset = AssetFinder.AllRoomSets.FirstOrDefault(r => r.ID == roomSetId);
        BossRoomAsset = AssetFinder.AllCharacters.FirstOrDefault(c => c.ID == bossId);
        EnemyRoomAssets = characterAssets(enemyIds);
        SecondaryRoomAssets = characterAssets(secondaryIds);
        TurretRoomAssets = characterAssets(turretIds);
    }

    private static string[] characterIds(List<CharacterAsset> assets)
    {
        return assets != null ? assets.Where(a => a != null).Select(a => a.ID).ToArray() : new string[0];
    }

    /// <summary>
    /// Ids that match no character asset are dropped.
    /// </summary>
    private static List<CharacterAsset> characterAssets(string[] ids)
    {
        if (ids == null)
        {
            return new List<CharacterAsset>();
        }
        return ids.Select(id => AssetFinder.AllCharacters.FirstOrDefault(c => c.ID == id)).Where(c => c != null).ToList();
    }
    #endregion
}
