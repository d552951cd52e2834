/*
 * Event with a TrailerCameraPoint Element and a float TransitionLength.
 */
namespace GameEvents
{
    public class TrailerExecuteEvent : GameEvent
    {
        public TrailerCameraPoint Element;
        public float TransitionLength;
    }
}
