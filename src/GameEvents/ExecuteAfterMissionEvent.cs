/*
 * Event carrying one Mission object in its Mission field.
 */
namespace GameEvents
{
    public class ExecuteAfterMissionEvent : GameEvent
    {
        public Mission Mission;
    }
}
