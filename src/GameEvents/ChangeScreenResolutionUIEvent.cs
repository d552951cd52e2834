/*
 * Fieldless event whose type alone is the whole message sent.
 */
namespace GameEvents
{
    public class ChangeScreenResolutionUIEvent : GameEvent
    {
    }
}
