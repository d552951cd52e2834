/// <summary>
/// String constants for analytics events, grouped as category, action and label names, so every
/// caller sends the same spelling.
/// </summary>
public static class AnalyticsKeys
{
    // Category Names
    public const string CategoryGame = "Game";
    public const string CategoryMetaGame = "Meta Game";
    public const string CategoryArena = "Arena";
    public const string CategoryRewards = "Rewards";
    public const string CategoryRoomset = "RoomSet";
    public const string CategoryEncounter = "Encounters";
    /// <summary>
    /// Same text as ActionEncounterAfter; the category and action strings are identical.
    /// </summary>
    public const string CategoryAfter = "Encounter After";
    public const string CategoryOptions = "Encounter Options";

    // Action Names
    public const string ActionNew = "New Game";
    public const string ActionContinue = "Continue Game";
    public const string ActionGameOver = "Game Over";
    public const string ActionLevelUp = "Level Up";
    public const string ActionMissionComplete = "Mission Completed";
    public const string ActionRewardFound = "Reward Found";
    public const string ActionCreateCharacter = "Create Character";
    /// <summary>
    /// Same text as LabelOutcome, so one string serves as both an action and a label name.
    /// </summary>
    public const string ActionEncounterOutcome = "Encounter Outcome";
    public const string ActionEncounterAfter = "Encounter After";
    public const string ActionTactical = "Tactical Summary";

    // Label names
    public const string LabelOutcome = "Encounter Outcome";
    public const string LabelState = "Mission Status";
    public const string LabelWin = "Win";
    public const string LabelLevel = "Level";
    public const string LabelLost = "Lost";
    public const string LabelAborted = "Aborted";
    public const string LabelDead = "Dead";
    public const string LabelKills = "Kills";
    public const string LabelHits = "Hits";
    public const string LabelDamage = "Damage";
    public const string LabelTurns = "Turns";
    public const string LabelMissions = "Missions";
}
