/*
 * Fieldless event; only the type is delivered to listeners.
 */
namespace GameEvents
{
    public class CinematicDialogEndEvent : GameEvent
    {
    }
}
