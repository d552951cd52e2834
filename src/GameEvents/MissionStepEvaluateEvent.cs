/*
 * Event carrying one Mission object in its Mission field.
 */
namespace GameEvents
{
    public class MissionStepEvaluateEvent : GameEvent
    {
        public Mission Mission;
    }
}
