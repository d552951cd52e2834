using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

/// <summary>
/// A region of the galaxy map: a node on that map holding its own grid of map areas, the faction
/// that rules it and the range of mission difficulties found there.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Zone : IScreenNode, IDisplay, ISerializable
{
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
