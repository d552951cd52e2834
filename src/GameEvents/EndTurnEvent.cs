/*
 * Event whose sole payload is one Character in Character.
 */
namespace GameEvents
{
    public class EndTurnEvent : GameEvent
    {
        public Character Character;
    }
}
