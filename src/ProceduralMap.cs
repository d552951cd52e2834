using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The grid of rooms a procedural mission is built from. New and Initialize lay the rooms out for
/// the mission; the rest looks rooms up by type and place.
/// </summary>
public class ProceduralMap : GameEnums
{
    private const string arenaIssue = "Launch a mission and set up the arena";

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

    public static ProceduralMap New(Mission mission)
    {
        throw new System.NotImplementedException(arenaIssue);
    }

    public void Initialize()
    {
        throw new System.NotImplementedException(arenaIssue);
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
