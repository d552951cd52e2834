/*
 * Event carrying one Character as its only payload field.
 */
namespace GameEvents
{
    public class StartTurnEvent : GameEvent
    {
        public Character Character;
    }
}
