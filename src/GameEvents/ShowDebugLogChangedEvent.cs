/*
 * Fieldless event; only its type is passed to listeners.
 */
namespace GameEvents
{
    public class ShowDebugLogChangedEvent : GameEvent
    {
    }
}
