/*
 * Event carrying a Character and a Move as its payload.
 */
namespace GameEvents
{
    public class MoveReadyEvent : GameEvent
    {
        public Character Character;
        public Move Move;
    }
}
