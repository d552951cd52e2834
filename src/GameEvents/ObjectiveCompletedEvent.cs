/*
 * Event with an Objective and an Objective.Status value together.
 */
namespace GameEvents
{
    public class ObjectiveCompletedEvent : GameEvent
    {
        public Objective Objective;
        public Objective.Status Status;
    }
}
