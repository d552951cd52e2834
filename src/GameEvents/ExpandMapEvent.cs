/*
 * Event with no payload; subscribers react just to its type.
 */
namespace GameEvents
{
    public class ExpandMapEvent : GameEvent
    {
    }
}
