using UnityEngine;

/// <summary>
/// Prefabs of one element kind placed in rooms of the listed types, loaded from
/// Environment/Elements and listed per facility.
/// </summary>
public class RoomElementsAsset : ScriptableObject
{
    /// <summary>
    /// One value per named getter of IRoomElements.
    /// </summary>
    public enum Type
    {
        None,
        Cover,
        Clutter,
        Explosive,
        SetPiece,
        CeilingLighting,
        FloorLighting,
        WallLighting,
        Loot,
        Window,
        WindowLarge,
        Door,
        DoorVert
    }

    public Type ElementType;
    public Room.Type[] RoomTypes;
    public GameObject[] Prefabs;
}
