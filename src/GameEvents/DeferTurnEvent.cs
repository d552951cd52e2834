/*
 * Event whose only field is the Character it concerns.
 */
namespace GameEvents
{
    public class DeferTurnEvent : GameEvent
    {
        public Character Character;
    }
}
