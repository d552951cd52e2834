/*
 * Event whose sole payload is one Character in Character.
 */
namespace GameEvents
{
    public class StartMoveEvent : GameEvent
    {
        public Character Character;
    }
}
