/*
 * Event carrying one IScreenNode object in its Node field.
 */
namespace GameEvents
{
    public class SelectMapNodeEvent : GameEvent
    {
        public IScreenNode Node;
    }
}
