using UnityEngine;

/// <summary>
/// Local record of one platform achievement, loaded from UI/Achievements. An achievement tied to a
/// stat fires once that stat reaches MaxStat.
/// </summary>
public class AchievementAsset : ScriptableObject
{
    /// <summary>
    /// The platform's achievement API name, compared exactly.
    /// </summary>
    public string ID;
    /// <summary>
    /// The platform stat API name this achievement follows; empty for achievements not tied to a
    /// stat.
    /// </summary>
    public string Stat;
    public int MaxStat;
}
