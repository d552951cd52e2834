/*
 * Event pairing an Interaction with an IUsable Item as payload.
 */
namespace GameEvents
{
    public class ShowInteractionEvent : GameEvent
    {
        public Interaction Interaction;
        public IUsable Item;
    }
}
