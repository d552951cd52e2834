/*
 * Event whose only payload is a Window in Window.
 */
namespace GameEvents
{
    public class WindowConfigEvent : GameEvent
    {
        public Window Window;
    }
}
