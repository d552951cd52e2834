/*
 * Event with no fields; its type is the entire signal.
 */
namespace GameEvents
{
    public class CinematicDialogStartEvent : GameEvent
    {
    }
}
