using UnityEngine;

/// <summary>
/// Zone definition, loaded from Missions/Zones: what Zone.Create builds a zone of. The ID is the
/// asset name.
/// </summary>
public class ZoneAsset : ScriptableObject
{
    public string ID
    {
        get { return this.name; }
    }
    public string Name;
    public string Description;
    public Character.Faction Faction;
    public Mission.Difficulty MinDifficulty;
    public Mission.Difficulty MaxDifficulty;
    public int UnlockLevel;
    /// <summary>
    /// The zone's grid of map areas: Columns by Rows areas, each linked to its four neighbours.
    /// </summary>
    public int Columns;
    public int Rows;
    /// <summary>
    /// The grid cell of the zone's Start area.
    /// </summary>
    public Vector2 StartLocation;
}
