using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the mission graph of one map area: missions on a NodeDimensions grid, NodeSpacing apart,
/// connected by mission ID, including one Start mission.
/// </summary>
public class MissionsMapBuilder
{
    public MapArea MapArea;
    public MapAreaTypeAsset MapAreaTypeAsset;
    public Vector2 Direction;
    public Objective Objective;
    public bool IsTutorial;
    public Vector2 NodeDimensions;
    public int NodeSpacing;
    public Character.Faction Faction;
    public Zone Zone;
    public List<Character> Team;
    public GameMode GameMode;

    public List<Mission> Missions
    {
        get
        {
            throw new System.NotImplementedException("The home base: hub, galaxy and area map, objective choice, loadout, merchant and fuel, encounters");
        }
    }
}
