// Stand-in for the GOG Galaxy wrapper's StatsAndAchievements, written for this project: values kept in memory for the session only.
using System.Collections.Generic;

/// <summary>
/// Achievements unlocked and integer stats of the signed-in user. Unknown stats read as 0 and
/// unknown achievements as not unlocked.
/// </summary>
public class StatsAndAchievements
{
    private readonly HashSet<string> achievements = new HashSet<string>();
    private readonly Dictionary<string, int> stats = new Dictionary<string, int>();

    public bool GetAchievement(string apiName)
    {
        return achievements.Contains(apiName);
    }

    public void SetAchievement(string apiName)
    {
        achievements.Add(apiName);
    }

    public int GetStatInt(string apiName)
    {
        int value;
        return stats.TryGetValue(apiName, out value) ? value : 0;
    }

    public void SetStatInt(string apiName, int value)
    {
        stats[apiName] = value;
    }

    public void ResetStatsAndAchievements()
    {
        achievements.Clear();
        stats.Clear();
    }
}
