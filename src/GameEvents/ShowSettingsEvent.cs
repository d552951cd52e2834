/*
 * Fieldless event whose type is the entire message sent.
 */
namespace GameEvents
{
    public class ShowSettingsEvent : GameEvent
    {
    }
}
