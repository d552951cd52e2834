/*
 * Event carrying one Window object in its Window field.
 */
namespace GameEvents
{
    public class WindowAnimateEvent : GameEvent
    {
        public Window Window;
    }
}
