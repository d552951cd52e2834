/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ScrollToEvent : GameEvent
    {
        public Character Character;
    }
}
