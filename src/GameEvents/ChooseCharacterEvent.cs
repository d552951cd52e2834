/*
 * Event whose sole payload is one Character in Character.
 */
namespace GameEvents
{
    public class ChooseCharacterEvent : GameEvent
    {
        public Character Character;
    }
}
