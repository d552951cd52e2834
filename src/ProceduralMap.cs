using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The grid of rooms a procedural mission is built from. New and Initialize lay the rooms out for
/// the mission; the rest looks rooms up by type and place.
/// </summary>
public class ProceduralMap : GameEnums
{
    private readonly List<Room> rooms = new List<Room>();

    public IEnumerable<Room> Rooms
    {
        get { return rooms; }
    }

    public int TotalRooms
    {
        get { return rooms.Count; }
    }

    /// <summary>
    /// The most rooms of one type that get an enemy pod.
    /// </summary>
    public int MaxEnemyRoomCount { get; private set; }

    /// <summary>
    /// The size of the room grid in cells: one past the largest coordinate used on each axis.
    /// </summary>
    public Vector2 RoomGridSize
    {
        get
        {
            if (rooms.Count == 0)
            {
                return Vector2.zero;
            }
            return new Vector2(rooms.Max(r => r.MapCoordinate.Value.x) + 1, rooms.Max(r => r.MapCoordinate.Value.y) + 1);
        }
    }

    private Mission mission;

    /// <summary>
    /// A map for the mission; Initialize lays its rooms out.
    /// </summary>
    public static ProceduralMap New(Mission mission)
    {
        return new ProceduralMap { mission = mission };
    }

    /// <summary>
    /// Lays the rooms out from the mission's scenario seed, so the same seed gives the same
    /// layout (Random is reseeded here and the room maps chosen next follow from it). Every room
    /// the scenario needs is grown onto the grid next to one already placed; the entry takes the
    /// first cell and the exit the cell farthest from it by the path through the rooms.
    /// </summary>
    public void Initialize()
    {
        rooms.Clear();
        UnityEngine.Random.InitState(mission.Scenario.LevelSeed);

        int enemyRooms = getEnemyRoomCount(mission.DifficultyLevel);
        MaxEnemyRoomCount = enemyRooms;

        List<Room.Type> types = getRoomTypes(enemyRooms);

        List<Vector2> cells = new List<Vector2> { Vector2.zero };
        Vector2[] directions = { Vector2.right, Vector2.left, Vector2.up, Vector2.down };
        while (cells.Count < types.Count + 2)
        {
            Vector2 from = cells[UnityEngine.Random.Range(0, cells.Count)];
            Vector2 next = from + directions[UnityEngine.Random.Range(0, directions.Length)];
            if (!cells.Contains(next))
            {
                cells.Add(next);
            }
        }

        // Shifted so the smallest coordinate on each axis is 0.
        Vector2 min = new Vector2(cells.Min(c => c.x), cells.Min(c => c.y));
        cells = cells.Select(c => c - min).ToList();

        ProcMapPath path = new ProcMapPath();
        path.SetNodes(cells);
        Vector2 entry = cells[0];
        Vector2 exit = cells.Skip(1).OrderByDescending(c => path.GetShortestPath(entry, c).Count).First();

        rooms.Add(new Room { RoomType = Room.Type.Entry, MapCoordinate = entry });
        rooms.Add(new Room { RoomType = Room.Type.Exit, MapCoordinate = exit });

        List<Vector2> free = cells.Where(c => c != entry && c != exit).ToList();
        foreach (Room.Type type in types)
        {
            rooms.Add(new Room { RoomType = type, MapCoordinate = Utils.PopRandom(free) });
        }

        Debug.LogFormat("rooms (seed {0}): {1}", mission.Scenario.LevelSeed, string.Join(", ", rooms.Select(r => r.RoomType + " " + r.MapCoordinate.Value)));
    }

    /// <summary>
    /// Enemy rooms per difficulty, capped at 4; an unknown difficulty counts as Easy.
    /// </summary>
    private static int getEnemyRoomCount(Mission.Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Mission.Difficulty.Medium:
                return 2;
            case Mission.Difficulty.Hard:
                return 3;
            case Mission.Difficulty.Impossible:
            case Mission.Difficulty.Insane:
                return 4;
            default:
                return 1;
        }
    }

    /// <summary>
    /// The rooms besides entry and exit: the enemy rooms, a loot room, and one room for each
    /// thing the scenario places (primary loot, boss, goal, two nodes, unlock, cell, sub).
    /// </summary>
    private List<Room.Type> getRoomTypes(int enemyRooms)
    {
        Scenario scenario = mission.Scenario;
        List<Room.Type> types = new List<Room.Type>();
        for (int i = 0; i < enemyRooms; i++)
        {
            types.Add(Room.Type.Enemy);
        }
        types.Add(Room.Type.Loot);
        if (scenario.LootRoomLocation != RoomLocation.Anywhere)
        {
            types.Add(Room.Type.LootPrimary);
        }
        if (mission.IsBoss || (mission.Objective != null && mission.Objective.Asset != null && (mission.Objective.Asset.Boss != null || mission.Objective.Asset.RewardItem != null)))
        {
            types.Add(Room.Type.Boss);
        }
        if (scenario.GoalPrefab != null)
        {
            types.Add(Room.Type.Goal);
        }
        if (scenario.NodePrefab != null)
        {
            types.Add(Room.Type.Node);
            types.Add(Room.Type.Node);
        }
        if (mission.IsDoorLocked && scenario.UnlockPrefab != null)
        {
            types.Add(Room.Type.Unlock);
        }
        if (scenario.IsHostage)
        {
            types.Add(Room.Type.Cell);
        }
        if (scenario.EncounterOutcome == MissionEncounter.Outcome.FindSub)
        {
            types.Add(Room.Type.Sub);
        }
        return types;
    }

    /// <summary>
    /// The first room of the type, or null.
    /// </summary>
    public Room GetRoom(Room.Type type)
    {
        return rooms.FirstOrDefault(r => r.RoomType == type);
    }

    public IEnumerable<Room> GetRooms(Room.Type type)
    {
        return rooms.Where(r => r.RoomType == type);
    }

    public IEnumerable<Room> GetRoomsNotOfType(Room.Type type)
    {
        return rooms.Where(r => r.RoomType != type);
    }

    public Room GetBossRoom()
    {
        return GetRoom(Room.Type.Boss);
    }

    public bool LocationExists(Vector2 location)
    {
        return rooms.Any(r => r.MapCoordinate.HasValue && r.MapCoordinate.Value == location);
    }

    /// <summary>
    /// The room whose centre is nearest the world position, or null on an empty map.
    /// </summary>
    public Room GetClosestRoomToWorldPosition(Vector3 position)
    {
        return rooms.OrderBy(r => (r.MapCenterWorld - position).sqrMagnitude).FirstOrDefault();
    }
}
