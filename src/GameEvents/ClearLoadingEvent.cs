/*
 * Event with no fields; listeners react just to its type.
 */
namespace GameEvents
{
    public class ClearLoadingEvent : GameEvent
    {
    }
}
