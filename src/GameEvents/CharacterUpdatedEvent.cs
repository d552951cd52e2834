/*
 * Event naming one Character in its Character field, nothing else.
 */
namespace GameEvents
{
    public class CharacterUpdatedEvent : GameEvent
    {
        public Character Character;
    }
}
