/*
 * Supplies arrays of prefabs for furnishing rooms, filtered by room type. GetElements takes an
 * element category from RoomElementsAsset.Type, while the named getters ask for particular kinds
 * such as cover, clutter, lighting, loot, windows and doors. A caller picks from the returned
 * array, so an empty array leaves that kind out of the room.
 */
using UnityEngine;

public interface IRoomElements
{
    GameObject[] GetElements(RoomElementsAsset.Type type, Room.Type roomType);

    GameObject[] GetCoverPrefabs(Room.Type roomType);

    GameObject[] GetClutterPrefabs(Room.Type roomType);

    GameObject[] GetExplosivePrefabs(Room.Type roomType);

    GameObject[] GetSetPiecePrefabs(Room.Type roomType);

    GameObject[] GetCeilingLightingPrefabs(Room.Type roomType);

    GameObject[] GetFloorLightingPrefabs(Room.Type roomType);

    GameObject[] GetWallLightingPrefabs(Room.Type roomType);

    GameObject[] GetLootPrefabs(Room.Type roomType);

    GameObject[] GetWindowPrefabs(Room.Type roomType);

    GameObject[] GetWindowLargePrefabs(Room.Type roomType);

    GameObject[] GetDoorPrefabs(Room.Type roomType);

    GameObject[] GetDoorVertPrefabs(Room.Type roomType);
}
