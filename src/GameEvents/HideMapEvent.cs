/*
 * Event with no payload; its type alone is the signal.
 */
namespace GameEvents
{
    public class HideMapEvent : GameEvent
    {
    }
}
