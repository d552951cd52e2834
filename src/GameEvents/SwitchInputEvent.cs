/*
 * Event whose only payload is an InputConsolidated.InputType value.
 */
namespace GameEvents
{
    public class SwitchInputEvent : GameEvent
    {
        public InputConsolidated.InputType InputType;
    }
}
