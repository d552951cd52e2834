/*
 * Event pairing a Character with a Name string in two fields.
 */
namespace GameEvents
{
    public class UpdateCharacterNameEvent : GameEvent
    {
        public Character Character;
        public string Name;
    }
}
