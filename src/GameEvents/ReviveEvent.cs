/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ReviveEvent : GameEvent
    {
        public Character Character;
    }
}
