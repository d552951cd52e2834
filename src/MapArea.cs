/*
 * Represents one serializable map region that builds its own mission graph on demand, tracks the
 * mission the player is on, and supplies display data from a type asset. The first read of
 * Missions or CurrentMission runs a MissionsMapBuilder. The builder uses this area's objective,
 * zone, direction, faction and type. It makes the Start mission current and unlocks the missions
 * it connects to. A ProcMapPath graph is built lazily from those missions and gives routes and
 * fuel costs between them. Reset drops the missions, the current mission and the graph together,
 * so the next read rebuilds all three.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using FullSerializer;
using EnhancedUI.EnhancedScroller;
using TMPro;

[fsObject(Processor = typeof(SerializableProcessor))]
public class MapArea : ISerializable, IDisplay, IScreenNode, IScreenMap {
    public string ID;
    public string Name;
    public string Description;

    [SerializeField]
    Character.Faction faction;

    [SerializeField]
    MapAreaType mapAreaType;

    [SerializeField]
    List<Mission> missions;

    [SerializeField]
    Mission currentMission;

    /// <summary>
    /// When no current mission is set, reading this builds a new mission set, which picks the start
    /// mission as current. So clearing it, or assigning a non-Mission through CurrentNode, makes
    /// the next read replace the whole missions list.
    /// </summary>
    public Mission CurrentMission {
        get {
            if (currentMission == null) { createMissions(); }
            return currentMission;
        }
        set { currentMission = value; }
    }

    public Character.Faction Faction {
        get { return faction; }
        set { faction = value; }
    } 

    /// <summary>
    /// Returns the first faction asset whose faction matches, or null if none does; assigning
    /// copies only the faction value, not the asset.
    /// </summary>
    public FactionAsset FactionAsset {
        get { return AssetFinder.AllFactions.Where(s => s.Faction == Faction).FirstOrDefault(); }
        set { Faction = value.Faction; }
    }

    public MapAreaType MapAreaType {
        get {
            // An unset type (None) gets a random type on first read and keeps it in the field, so
            // later reads and serialization see the same type.
            if (mapAreaType == MapAreaType.None) mapAreaType = MissionUtils.GetRandomMapAreaType();
            return mapAreaType;
        }
        set { mapAreaType = value; }
    }

    /// <summary>
    /// Both compare by reference with this instance; isGoal also requires the objective to be
    /// active.
    /// </summary>
    bool isGoal { get { return Objective != null && Objective.GoalMapArea == this && Objective.Active; } }
    bool isCurrent { get { return GameState.CurrentMapArea != null && GameState.CurrentMapArea == this; } }

    GameObject node;
    RectTransform rt;
    [fsIgnore] public Zone Zone;


    MapAreaTypeAsset mapAreaTypeAsset;
    /// <summary>
    /// Cached after the first lookup of MapAreaType (which gives an unset type a random one), so it
    /// does not follow later type changes.
    /// </summary>
    public MapAreaTypeAsset MapAreaTypeAsset {
        get {
            if (mapAreaTypeAsset == null) {
                mapAreaTypeAsset = AssetFinder.AllMapAreaTypes.FirstOrDefault(m => m.MapAreaType == MapAreaType);
            }
            return mapAreaTypeAsset;
        }
    }


    public float BuyMult { get { return MapAreaTypeAsset.BuyMult; } }
    public float SellMult { get { return MapAreaTypeAsset.SellMult; } }
    public GameObject Node {
        get { return node; }
        set {
            node = value;
            // Caches the node's RectTransform each time a node is assigned.
            rt = node.GetComponent<RectTransform>();
        }
    }
    public List<Mission> Missions {
        get {
            // A null or empty list triggers a build, which also sets the current mission and
            // unlocks its neighbours; HasMissions checks without building.
            if (missions == null || missions.Count == 0) createMissions();
            return missions;
        }
    }

    public bool HasMissions {
        get { return missions != null && missions.Count > 0; }
    }

    /// <summary>
    /// This, AddMission and Rewards work on the stored list directly and never start a build.
    /// </summary>
    public bool HasMission(Mission mission)
    {
        return missions.Contains(mission);
    }

    public MissionReward[] Rewards {
        // Flattens the rewards of every mission except Start and Exit missions into one array.
        get { return missions.Where(m => m.MissionType != MissionType.Start && m.MissionType != MissionType.Exit).Select(m => m.Rewards).SelectMany(m => m).ToArray(); }
    }

    public bool CanMoveTo (string node) {
        // Checks the name against this area's own connection list, not against any mission's
        // connections.
        return NodeConnections.Contains(node);
    }


    ProcMapPath _pathMaker;

    /// <summary>
    /// The path graph is built from the mission set present at that moment, and again after Reset;
    /// missions added later are not seen by it.
    /// </summary>
    ProcMapPath pathMaker {
        get {
            if (_pathMaker == null) {
                _pathMaker = new ProcMapPath();
                _pathMaker.SetNodes(Missions);
            }
            return _pathMaker;
        }
    }
    public List<Vector2> GetPathTo(Mission mission) {
        return pathMaker.GetShortestPath(CurrentMission.GridLocation, mission.GridLocation);
    }

    public int GetFuelRequired(Mission mission) {
        // A directly connected mission costs its own FuelRequired. Otherwise the cost comes from
        // the shortest path's point count, minus 1, or minus 2 when the mission needs no fuel,
        // clamped at zero. For example, a 4-point path costs 3, or 2 for a zero-fuel mission, and
        // a 1-point path costs 0.
        if (CurrentMission.NodeConnections.Contains(mission.NodeName)) return mission.FuelRequired;
        var path = pathMaker.GetShortestPath(CurrentMission.GridLocation, mission.GridLocation);
        return Mathf.Clamp(path.Count - (mission.FuelRequired == 0 ? 2 : 1) , 0, path.Count);
    }

    public void AddMission(Mission mission)
    {
        missions.Add(mission);
    }

    bool? isTutorial;

    public bool IsTutorial {
        get { return GameState.instance != null && GameState.instance.DoTutorial; }
    }

    Vector2 getMapDimensions() {
        return new Vector2(5, 3);
    }

    int getNodeSpacing() {
        return 100;
    }

    bool isCreatingMissions;

    /// <summary>
    /// The builder reads these settings only now, so objective, zone, direction and faction must be
    /// set before the first read of Missions or CurrentMission; changes made afterwards take effect
    /// only after Reset.
    /// </summary>
    void createMissions()
    {
        // create missions.
        MissionsMapBuilder missionBuilder = new MissionsMapBuilder();
        missionBuilder.MapArea = this;
        missionBuilder.MapAreaTypeAsset = MapAreaTypeAsset;
        missionBuilder.Direction = Direction;
        missionBuilder.Objective = Objective;
        missionBuilder.IsTutorial = IsTutorial;
        missionBuilder.NodeDimensions = getMapDimensions();
        missionBuilder.NodeSpacing = getNodeSpacing();
        missionBuilder.Faction = Faction;
        missionBuilder.Zone = Zone;
        missionBuilder.Team = GameState.Team;
        missionBuilder.GameMode = GameState.GameMode;


        missions = missionBuilder.Missions;

        if (missions != null) {
            // The first Start mission becomes current and its connections are unlocked, so play
            // begins there with its neighbours reachable.
            var startMission = missions.Where(m => m.MissionType == MissionType.Start).Cast<IScreenNode>().First();
            Debug.LogFormat("create missions {0} and has start {1}", missions.Count, startMission != null);
            CurrentNode = startMission;
            UnlockNextNodes(startMission);
        }
    }

    public IScreenNode StartNode {
        get { return Missions.Where(m => m.MissionType == MissionType.Start).First(); }
    }

    public List<IScreenNode> Nodes {
        get {
            // The Missions getter builds on demand, so the fallback is reached only if the builder
            // produced no list.
            if (Missions != null) return Missions.Cast< IScreenNode>().ToList();
            Debug.LogErrorFormat("MAP AREA got 0 nodes: type {0} faction {1}", MapAreaType, Faction);
            return new List<IScreenNode>();
        }
    }

    public IScreenNode CurrentNode {
        get { return CurrentMission; }
        // The cast uses as, so a node that is not a Mission stores null.
        set { CurrentMission = value as Mission; }
    }

    public Vector2 GridArea {
        // Example: (5 + 1, 3 + 1) × 100 gives (600, 400), one spacing larger than the node grid on
        // each axis.
        get { return new Vector2(getMapDimensions().x + 1, getMapDimensions().y + 1) * getNodeSpacing(); }
    }

    public Vector2 MapDimensions {
        get { return new Vector2(getMapDimensions().x, getMapDimensions().y); }
    }

    /// <summary>
    /// Unlocks every mission whose ID matches one of the node's connection names, then the node
    /// itself. A null node, or one without connections, only logs an error and stays locked.
    /// </summary>
    public void UnlockNextNodes(IScreenNode theNode)
    {
        if (theNode == null) {
            Debug.LogError("UnlockNextNodes but node not specified");
            return;
        }

        if (theNode.NodeConnections == null || theNode.NodeConnections.Length == 0) {
            Debug.LogError("UnlockNextNodes but node has no connections");
            return;
        }

        foreach (var name in theNode.NodeConnections)
        {
            var newNode = Missions.FirstOrDefault(m => m.ID == name);
            newNode.Locked = false;
        }

        ((Mission)theNode).Locked = false;
    }


    /// <summary>
    /// The type, cached type asset, faction, objective and connections are kept; only the mission
    /// state and the completion flag are cleared.
    /// </summary>
    public void Reset() {
        currentMission = null;
        missions = null;
        _pathMaker = null;
        Completed = false;
    }


    public Vector2 Direction { get; set; }

    [SerializeField]
    Vector2 gridLocation;
    public Vector2 GridLocation {
        get { return gridLocation; }
        set { gridLocation = value; }
    }

    [SerializeField]
    Vector2 position;
    public Vector2 Position {
        get { return position; }
        set { position = value; }
    }

    public string NodeName { get { return ID; } }

    
    /// <summary>
    /// Holds the names that CanMoveTo accepts.
    /// </summary>
    public string[] nodeConnections;
    public string[] NodeConnections {
        get {
            return nodeConnections;
        }
        set {
            nodeConnections = value;
        }
    }

    [SerializeField]
    bool _completed;
    /// <summary>
    /// Changed only by CompleteNode, which sets it, and Reset, which clears it.
    /// </summary>
    public bool Completed {
        get {
            return _completed;
        }
        private set {
            _completed = value;
        }
    }

    [SerializeField]
    Objective objective;
    public Objective Objective {
        get {
            return objective;
        }
        set {
            objective = value;
        }
    }

    public GameObject Object {
        get; set;
    }

    public void CompleteNode () {
        // The flag is set before the event is raised, so handlers already see the area as
        // completed.
        Completed = true;	
        GameEvents.Events.instance.Raise(new GameEvents.MapAreaCompletedEvent() { MapArea = this });
    }

    public string NameDisplay {
        get {
            // The type asset's name takes precedence over the area's own Name.
            if (MapAreaTypeAsset != null) return MapAreaTypeAsset.Name;
            return Name;
        }
    }

    public string DescriptionDisplay {
        get {
            if (MapAreaTypeAsset != null) return MapAreaTypeAsset.Description;
            return "";
        }
    }

    public string HelpDisplay {
        get {
            if (MapAreaTypeAsset != null) return MapAreaTypeAsset.Name;
            return "";
        }
    }
    public Sprite IconDisplay {
        get {
            if (MapAreaTypeAsset != null) return MapAreaTypeAsset.Icon;
            return null;
        }
    }

    public Sprite IconLargeDisplay {
        get {
            return IconDisplay;
        }
    }

    public Color ColorDisplay {
        get {
            // Reads the field rather than the property, so no random type is assigned here. Start
            // areas and completed areas show gray, and all others show bright blue.
            if (mapAreaType == MapAreaType.Start) return GameColors.Gray2;
            if (Completed) return GameColors.Gray2;
            return GameColors.BlueBright;
        }
    }

    public void OnSerializing() {
    }

    public void OnDeserialized() {
    }
}
