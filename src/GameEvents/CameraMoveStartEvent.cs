/*
 * Fieldless event; listeners react to its type and nothing else.
 */
namespace GameEvents
{
    public class CameraMoveStartEvent : GameEvent
    {
    }
}
