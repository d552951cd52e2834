/*
 * Event with an Objective.Resource, an integer Value and a ShowNotification flag.
 */
namespace GameEvents
{
    public class ResourceChangedEvent : GameEvent
    {
        public Objective.Resource Resource;
        public bool ShowNotification;
        public int Value;
    }
}
