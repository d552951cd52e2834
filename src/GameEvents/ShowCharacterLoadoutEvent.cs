/*
 * Event whose sole payload is one Character in Character.
 */
namespace GameEvents
{
    public class ShowCharacterLoadoutEvent : GameEvent
    {
        public Character Character;
    }
}
