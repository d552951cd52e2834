/*
 * Designer-authored data for one scenario: Scenario finds it by ID (the object name) or by
 * Encounter and reads rooms, spawn patterns, prefabs and text from it ahead of its own fields.
 */
using UnityEngine;

public class ScenarioAsset : ScriptableObject
{

    public string ID
    {
        get { return this.name; }
    }
    public MissionEncounter.Outcome Encounter;
    public ProceduralMap.RoomLocation EntryRoom;
    public ProceduralMap.RoomLocation ExitRoom;
    public ProceduralMap.RoomLocation PrimaryLootRoom;

    public Scenario.SpawnPattern EnemySpawn;
    public Scenario.SpawnPattern TurretSpawn;
    public Scenario.SpawnPattern NodeSpawn;
    public Scenario.SpawnPattern UnlockSpawn;

    public GameObject GoalPrefab;
    public Scenario.SpawnPattern GoalSpawn;
    public GameObject NodePrefab;
    public GameObject UnlockPrefab;
    public GameObject DoorPrefab;

    public Scenario.NodeDefault NodeDefault;

    /// <summary>
    /// These fill the {goal}, {verb} and {node} placeholders in Scenario messages, and NodeName
    /// gets an "s" for plurals.
    /// </summary>
    public string GoalName;
    public string GoalVerb;
    public string NodeName;
    public string UnlockName;
    public string UnlockMessage;

    public bool DoesNodeTriggerTurrets;
    public bool DoesGoalTriggerTurrets;
    public bool MapShowNodes;
    public bool EnemiesOnAlert;
}
