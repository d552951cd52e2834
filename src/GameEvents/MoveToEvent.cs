/*
 * Event with a Character, a Move and a float Speed.
 */
namespace GameEvents
{
    public class MoveToEvent : GameEvent
    {
        public Character Character;
        public Move Move;
        public float Speed;
    }
}
