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

    private Type roomType;

    /// <summary>
    /// The room's role: its asset's room type once it has one (a hand-made map's room is made
    /// from its asset alone), else the type it was laid out as.
    /// </summary>
    public Type RoomType
    {
        get { return Asset != null ? Asset.RoomType : roomType; }
        set { roomType = value; }
    }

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
        // A set that blocks only its exterior leaves the edges between rooms open.
        if (BlockExteriorOnly)
        {
            return;
        }
        addEdge(direction, NorthDoorPrefab, SouthDoorPrefab, EastDoorPrefab, WestDoorPrefab);
    }

    /// <summary>
    /// Closes the edge in the direction (in the rendered x/(-y) grid) with the matching block.
    /// </summary>
    public void AddDoorBlock(Vector2 direction)
    {
        addEdge(direction, NorthBlockPrefab, SouthBlockPrefab, EastBlockPrefab, WestBlockPrefab);
    }

    /// <summary>
    /// A copy of the edge's prefab under the room's map, at the middle of that edge (the map's
    /// origin is the room's top-left corner).
    /// </summary>
    private void addEdge(Vector2 direction, GameObject north, GameObject south, GameObject east, GameObject west)
    {
        GameObject prefab;
        Vector3 local;
        if (direction.y > 0)
        {
            prefab = north;
            local = new Vector3(roomSize.x / 2f, 0, 0);
        }
        else if (direction.y < 0)
        {
            prefab = south;
            local = new Vector3(roomSize.x / 2f, -roomSize.y, 0);
        }
        else if (direction.x > 0)
        {
            prefab = east;
            local = new Vector3(roomSize.x, -roomSize.y / 2f, 0);
        }
        else
        {
            prefab = west;
            local = new Vector3(0, -roomSize.y / 2f, 0);
        }
        if (prefab == null || Map == null)
        {
            return;
        }
        GameObject edge = Object.Instantiate(prefab, Map.transform);
        edge.transform.localPosition = local;
    }
}
