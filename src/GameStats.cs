using System;

/// <summary>
/// A character's level and the experience earned toward the next one. Experience counts from
/// the start of the current level; the goal for the next level is GameSettings.BaseLevelXp times
/// (Level + 1), so level 0 needs 50, level 1 needs 100, and so on.
/// </summary>
[Serializable]
public class GameStats
{
    public int Level;

    public int Experience;

    public int ExperienceGoal
    {
        get { return GameSettings.BaseLevelXp * (Level + 1); }
    }

    public void AddExperience(int xp)
    {
        Experience += xp;
    }

    public bool IsLevelUp()
    {
        return Experience >= ExperienceGoal;
    }

    /// <summary>
    /// True when adding the xp would reach the goal of the current level.
    /// </summary>
    public bool WouldBeLevelUp(int xp)
    {
        return Experience + xp >= ExperienceGoal;
    }

    /// <summary>
    /// Moves up one level; experience beyond the goal carries over into the new level.
    /// </summary>
    public void LevelUp()
    {
        Experience -= ExperienceGoal;
        Level++;
    }
}
