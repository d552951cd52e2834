/*
 * Fieldless event whose type alone is the message to listeners.
 */
namespace GameEvents
{
    public class ClearMapEvent : GameEvent
    {
    }
}
