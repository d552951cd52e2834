/*
 * Event pairing a Character with a Move in two fields.
 */
namespace GameEvents
{
    public class MoveCompletedEvent : GameEvent
    {
        public Character Character;
        public Move Move;
    }
}
