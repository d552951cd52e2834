using UnityEngine;

/// <summary>
/// One room kind of a room set, loaded from Themes/Rooms. A room's map is instantiated from one of
/// its MapPrefabs.
/// </summary>
public class RoomAsset : ScriptableObject
{
    public Room.Type RoomType;
    public GameObject[] MapPrefabs;
}
