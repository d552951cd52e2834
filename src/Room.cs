using Tiled2Unity;
using UnityEngine;

/// <summary>
/// One room of a mission map: its role, its place on the room grid, the Tiled map built for it
/// and the prefabs that close or open its four edges.
/// </summary>
public class Room
{
    public enum Type
    {
        None,
        Entry,
        Exit,
        Enemy,
        Loot,
        LootPrimary,
        Boss,
        Goal,
        Node,
        Unlock,
        Cell,
        Sub
    }

    /// <summary>
    /// The room's size in world units (19 by 18, as ProceduralManager places rooms).
    /// </summary>
    private static readonly Vector2 roomSize = new Vector2(19, 18);

    public RoomAsset Asset;

    public TiledMap Map;

    public Type RoomType;

    /// <summary>
    /// The room's cell on the room grid; unset for a room that is not part of a grid.
    /// </summary>
    public Vector2? MapCoordinate;

    public bool HasEnemies;

    public bool BlockExteriorOnly;
    public GameObject NorthBlockPrefab;
    public GameObject SouthBlockPrefab;
    public GameObject EastBlockPrefab;
    public GameObject WestBlockPrefab;
    public GameObject NorthDoorPrefab;
    public GameObject SouthDoorPrefab;
    public GameObject EastDoorPrefab;
    public GameObject WestDoorPrefab;

    public GameObject[] MapPrefabs
    {
        get { return Asset.MapPrefabs; }
    }

    /// <summary>
    /// The centre of the room in world space. Grid cells map to world space with y flipped, the
    /// cell's top-left corner at (x * 19, -y * 18), so cell (2,1) is centred at (47.5, -27).
    /// </summary>
    public Vector3 MapCenterWorld
    {
        get
        {
            Vector2 cell = MapCoordinate.Value;
            return new Vector3(cell.x * roomSize.x + roomSize.x / 2f, -cell.y * roomSize.y - roomSize.y / 2f, 0);
        }
    }

    /// <summary>
    /// Opens the edge in the direction (in the rendered x/(-y) grid) with the matching door.
    /// </summary>
    public void AddDoor(Vector2 direction)
    {
        throw new System.NotImplementedException("Launch a mission and set up the arena");
    }

    /// <summary>
    /// Closes the edge in the direction (in the rendered x/(-y) grid) with the matching block.
    /// </summary>
    public void AddDoorBlock(Vector2 direction)
    {
        throw new System.NotImplementedException("Launch a mission and set up the arena");
    }
}
