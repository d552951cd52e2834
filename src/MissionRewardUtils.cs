/// <summary>
/// Mission reward helpers.
/// </summary>
public static class MissionRewardUtils
{
    /// <summary>
    /// An extra loot reward suited to the current mission's level.
    /// </summary>
    public static MissionReward GetLevelDrop()
    {
        throw new System.NotImplementedException("Arena interactions and the mission's end: loot, companions, nodes, evac, summary and rewards");
    }
}
