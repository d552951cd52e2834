/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class StartInputEvent : GameEvent
    {
        public Character Character;
    }
}
