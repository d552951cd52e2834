/*
 * Fieldless event; raising the type is all it carries.
 */
namespace GameEvents
{
    public class ReviveCompletedEvent : GameEvent
    {
    }
}
