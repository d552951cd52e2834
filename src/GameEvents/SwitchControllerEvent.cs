/*
 * Event carrying one InputConsolidated.InputType value in InputType.
 */
namespace GameEvents
{
    public class SwitchControllerEvent : GameEvent
    {
        public InputConsolidated.InputType InputType;
    }
}
