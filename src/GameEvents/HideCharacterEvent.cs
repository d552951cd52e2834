/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class HideCharacterEvent : GameEvent
    {
        public Character Character;
    }
}
