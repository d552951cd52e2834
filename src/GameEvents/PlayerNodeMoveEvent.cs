/*
 * Event whose only payload is an IScreenNode in Node.
 */
namespace GameEvents
{
    public class PlayerNodeMoveEvent : GameEvent
    {
        public IScreenNode Node;
    }
}
