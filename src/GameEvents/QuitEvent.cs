/*
 * Event with no fields; raising the type is the signal.
 */
namespace GameEvents
{
    public class QuitEvent : GameEvent
    {
    }
}
