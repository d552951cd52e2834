/*
 * Event whose only payload is a Sub in Sub.
 */
namespace GameEvents
{
    public class SelectSubEvent : GameEvent
    {
        public Sub Sub;
    }
}
