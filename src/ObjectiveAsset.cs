using UnityEngine;

/// <summary>
/// Designer-made objective, loaded from Missions/Objectives/. The ID is the asset name.
/// </summary>
public class ObjectiveAsset : ScriptableObject
{
    public string ID
    {
        get { return this.name; }
    }
    public string Name;
    /// <summary>
    /// Goal text; RandomGenerator.GetGoalDescription fills its {faction}, {location}, {zone},
    /// {victim} and {villain} placeholders.
    /// </summary>
    public string Description;
    /// <summary>
    /// Only objectives marked Random are offered by ObjectiveBuilder's random pick.
    /// </summary>
    public bool Random;
    public Objective.Constraint Constraint;
    /// <summary>
    /// The zone unlock level the objective belongs to.
    /// </summary>
    public int ZoneLevel;
    /// <summary>
    /// None leaves the faction to the zone.
    /// </summary>
    public Character.Faction Faction;
    /// <summary>
    /// None leaves the difficulty to the zone; DifficultyHC replaces it in hard core mode.
    /// </summary>
    public Mission.Difficulty Difficulty;
    public Mission.Difficulty DifficultyHC;
    public Objective.Start StartPoint;
    public MissionEncounter.Outcome FinalOutcome;
    public Objective.RewardType Reward;
    /// <summary>
    /// A boss spawned in the boss room instead of the mission's own boss, when set.
    /// </summary>
    public CharacterAsset Boss;
    /// <summary>
    /// Equipment carried by the boss, or by the strongest enemy with a weapon of its class.
    /// </summary>
    public EquipmentAsset RewardItem;
}
