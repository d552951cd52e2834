/*
 * Event carrying one Mission object in its Mission field.
 */
namespace GameEvents
{
    public class RetryMissionEvent : GameEvent
    {
        public Mission Mission;
    }
}
