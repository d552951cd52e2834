/*
 * Event carrying one IScreenNode object in its Node field.
 */
namespace GameEvents
{
    public class PlayerNodeMoveCompleteEvent : GameEvent
    {
        public IScreenNode Node;
    }
}
