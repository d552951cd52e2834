/*
 * Event with no payload; listeners react just to its type.
 */
namespace GameEvents
{
    public class InterruptMovementEvent : GameEvent
    {
    }
}
