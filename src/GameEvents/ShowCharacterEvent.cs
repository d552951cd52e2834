/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ShowCharacterEvent : GameEvent
    {
        public Character Character;
    }
}
