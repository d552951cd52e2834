using System.Linq;
using UnityEngine;

/// <summary>
/// The rooms, wall blocks and doors a procedural map is built from, loaded from Themes/RoomSets.
/// The ID is the asset name.
/// </summary>
public class RoomSetAsset : ScriptableObject
{
    public string ID
    {
        get { return this.name; }
    }
    public string Name;
    public RoomAsset[] RoomAssets;

    /// <summary>
    /// Copied onto each room together with the block and door prefabs below.
    /// </summary>
    public bool BlockExteriorOnly;
    public GameObject NorthBlockPrefab;
    public GameObject SouthBlockPrefab;
    public GameObject EastBlockPrefab;
    public GameObject WestBlockPrefab;
    public GameObject NorthDoorPrefab;
    public GameObject SouthDoorPrefab;
    public GameObject EastDoorPrefab;
    public GameObject WestDoorPrefab;

    /// <summary>
    /// A random room asset of the given type; null when the set has none.
    /// </summary>
    public RoomAsset GetRoom(Room.Type roomType)
    {
        return Utils.GetRandom(RoomAssets.Where(r => r.RoomType == roomType));
    }
}
