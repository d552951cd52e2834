/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class MovementStopEvent : GameEvent
    {
        public Character Character;
    }
}
