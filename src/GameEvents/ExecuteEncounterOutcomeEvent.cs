/*
 * Event pairing a MissionEncounter with a Mission in two fields.
 */
namespace GameEvents
{
    public class ExecuteEncounterOutcomeEvent : GameEvent
    {
        public MissionEncounter Encounter;
        public Mission Mission;
    }
}
