/*
 * Fieldless event; listeners react to the type and nothing else.
 */
namespace GameEvents
{
    public class FollowModeUpdatedEvent : GameEvent
    {
    }
}
