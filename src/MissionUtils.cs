using System.Linq;

/// <summary>
/// Mission and map area lookups.
/// </summary>
public static class MissionUtils
{
    /// <summary>
    /// The type of a random assignable map area type asset; None when no asset is assignable.
    /// </summary>
    public static MapAreaType GetRandomMapAreaType()
    {
        MapAreaTypeAsset asset = Utils.GetRandom(AssetFinder.AllMapAreaTypes.Where(m => m.Assignable));
        return asset != null ? asset.MapAreaType : MapAreaType.None;
    }

    /// <summary>
    /// A random window effect listing the mission type or the map area type; null when none does.
    /// </summary>
    public static WindowEffectsAsset GetWindowEffect(MissionType missionType, MapAreaType mapAreaType)
    {
        return Utils.GetRandom(AssetFinder.AllWindowEffects.Where(w =>
            (w.MissionTypes != null && w.MissionTypes.Contains(missionType)) ||
            (w.MapAreaTypes != null && w.MapAreaTypes.Contains(mapAreaType))));
    }
}
