using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using UnityEngine;

/// <summary>
/// A region of the galaxy map: a node on that map holding its own grid of map areas, the faction
/// that rules it and the range of mission difficulties found there.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Zone : IScreenNode, IScreenMap, IDisplay, ISerializable
{
    /// <summary>
    /// Distance between two neighbouring map areas on the zone map.
    /// </summary>
    private const int nodeSpacing = 100;

    public string ID;
    public string Name;
    public string Description;

    public Character.Faction Faction;
    public Mission.Difficulty MinDifficulty;
    public Mission.Difficulty MaxDifficulty;

    /// <summary>
    /// The level at which the zone opens; objectives and rentable subs are matched to it.
    /// </summary>
    public int UnlockLevel;

    public List<MapArea> MapAreas = new List<MapArea>();

    [SerializeField]
    private string[] nodeConnections = new string[0];

    [SerializeField]
    private Vector2 position;

    [SerializeField]
    private Vector2 gridLocation;

    [SerializeField]
    private bool completed;

    [SerializeField]
    private Objective objective;

    [SerializeField]
    private MapArea currentNode;

    /// <summary>
    /// A zone of the asset: a grid of map areas, each linked to its four neighbours, with a random
    /// assignable type and location name; the area at the asset's start location is the Start area.
    /// Positions are centred on the map.
    /// </summary>
    public static Zone Create(ZoneAsset asset)
    {
        Zone zone = new Zone
        {
            ID = asset.ID,
            Name = asset.Name,
            Description = asset.Description,
            Faction = asset.Faction,
            MinDifficulty = asset.MinDifficulty,
            MaxDifficulty = asset.MaxDifficulty,
            UnlockLevel = asset.UnlockLevel
        };

        Vector2 gridArea = new Vector2(asset.Columns + 1, asset.Rows + 1) * nodeSpacing;
        for (int x = 0; x < asset.Columns; x++)
        {
            for (int y = 0; y < asset.Rows; y++)
            {
                MapArea area = new MapArea
                {
                    ID = string.Format("{0}_{1}_{2}", zone.ID, x, y),
                    Name = RandomGenerator.GetLocationName(),
                    Faction = zone.Faction,
                    GridLocation = new Vector2(x, y),
                    Position = new Vector2(x + 1, y + 1) * nodeSpacing - gridArea / 2f,
                    Zone = zone
                };
                area.MapAreaType = area.GridLocation.Approximately(asset.StartLocation) ? MapAreaType.Start : MissionUtils.GetRandomMapAreaType();
                zone.MapAreas.Add(area);
            }
        }

        foreach (MapArea area in zone.MapAreas)
        {
            area.NodeConnections = zone.MapAreas
                .Where(other => Mathf.Approximately((other.GridLocation - area.GridLocation).sqrMagnitude, 1f))
                .Select(other => other.ID)
                .ToArray();
        }

        return zone;
    }

    #region IScreenMap
    public IScreenNode StartNode
    {
        get { return MapAreas.First(m => m.MapAreaType == MapAreaType.Start); }
    }

    public List<IScreenNode> Nodes
    {
        get { return MapAreas.Cast<IScreenNode>().ToList(); }
    }

    /// <summary>
    /// The area the squad is in when it is in this zone, else the last one set, else the Start area.
    /// </summary>
    public IScreenNode CurrentNode
    {
        get
        {
            if (GameState.CurrentMapArea != null && MapAreas.Contains(GameState.CurrentMapArea))
            {
                return GameState.CurrentMapArea;
            }
            return currentNode != null ? currentNode : StartNode;
        }
        set { currentNode = value as MapArea; }
    }

    /// <summary>
    /// One node spacing more than the grid on each axis, as on an area map.
    /// </summary>
    public Vector2 GridArea
    {
        get
        {
            if (MapAreas.Count == 0)
            {
                return Vector2.zero;
            }
            return new Vector2(MapAreas.Max(m => m.GridLocation.x) + 2, MapAreas.Max(m => m.GridLocation.y) + 2) * nodeSpacing;
        }
    }
    #endregion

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

    public Objective Objective
    {
        get { return objective; }
        set { objective = value; }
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
        get { return Name; }
    }

    public string DescriptionDisplay
    {
        get { return Description; }
    }

    public string HelpDisplay
    {
        get { return ""; }
    }

    /// <summary>
    /// Zones are drawn by their map node and carry no icon of their own.
    /// </summary>
    public Sprite IconDisplay
    {
        get { return null; }
    }

    public Sprite IconLargeDisplay
    {
        get { return null; }
    }

    /// <summary>
    /// Completed zones share the muted colour of completed map areas; others are highlighted.
    /// </summary>
    public Color ColorDisplay
    {
        get { return Completed ? GameColors.Gray2 : GameColors.BlueBright; }
    }
    #endregion

    public void OnSerializing()
    {
    }

    /// <summary>
    /// Map areas do not save their zone, so it is set again here.
    /// </summary>
    public void OnDeserialized()
    {
        foreach (MapArea area in MapAreas)
        {
            area.Zone = this;
        }
    }
}
