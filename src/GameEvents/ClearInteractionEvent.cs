/*
 * Fieldless event; only its type carries any meaning here.
 */
namespace GameEvents
{
    public class ClearInteractionEvent : GameEvent
    {
    }
}
