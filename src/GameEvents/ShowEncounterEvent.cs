/*
 * Event with a MissionEncounter, a Mission and a CanShow flag.
 */
namespace GameEvents
{
    public class ShowEncounterEvent : GameEvent
    {
        public bool CanShow;
        public MissionEncounter Encounter;
        public Mission Mission;
    }
}
