/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ShowLevelUpEvent : GameEvent
    {
        public Character Character;
    }
}
