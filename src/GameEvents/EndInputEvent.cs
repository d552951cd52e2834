/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class EndInputEvent : GameEvent
    {
        public Character Character;
    }
}
