/*
 * Event with no fields; listeners react to its type alone.
 */
namespace GameEvents
{
    public class ShowCreditsEvent : GameEvent
    {
    }
}
