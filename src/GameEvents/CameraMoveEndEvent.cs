/*
 * Event with no fields; raising the type alone is the signal.
 */
namespace GameEvents
{
    public class CameraMoveEndEvent : GameEvent
    {
    }
}
