/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ThrowItemEvent : GameEvent
    {
        public Character Character;
    }
}
