/*
 * Event whose only payload is a Mission in Mission.
 */
namespace GameEvents
{
    public class MissionStepStartEvent : GameEvent
    {
        public Mission Mission;
    }
}
