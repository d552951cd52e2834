/// <summary>
/// Enums shared by the procedural map and the scenarios that configure it. ProceduralMap derives
/// from this class, so ProceduralMap.RoomLocation and GameEnums.RoomLocation are the same type.
/// </summary>
public class GameEnums
{
    /// <summary>
    /// Where a scenario wants a room placed on the procedural map. Anywhere (the default) leaves
    /// the choice to the map layout; OwnRoom gives the scenario's primary loot a room of its own
    /// (the cell for a character).
    /// </summary>
    public enum RoomLocation
    {
        Anywhere,
        OwnRoom
    }
}
