using System.Linq;

/// <summary>
/// Mission reward helpers.
/// </summary>
public static class MissionRewardUtils
{
    /// <summary>
    /// An extra loot reward suited to the current mission's level: a random droppable piece of
    /// equipment whose tier is at most the mission's difficulty (Easy 1, Medium 2, ...; tier 1
    /// without a mission). Null when no equipment qualifies.
    /// </summary>
    public static MissionReward GetLevelDrop()
    {
        int tier = GameState.CurrentMission != null ? System.Math.Max(1, (int)GameState.CurrentMission.DifficultyLevel) : 1;
        EquipmentAsset asset = Utils.GetRandom(EquipmentAsset.AllDroppable.Where(e => e.Tier <= tier));
        if (asset == null)
        {
            return null;
        }
        return new MissionReward
        {
            Type = MissionReward.RewardType.Equipment,
            Equipment = Utils.CreateEquipmentInstance(asset, CharacterBody.GenderType.None)
        };
    }
}
