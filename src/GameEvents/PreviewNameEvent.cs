/*
 * Event pairing a Character with a Name string in two fields.
 */
namespace GameEvents
{
    public class PreviewNameEvent : GameEvent
    {
        public Character Character;
        public string Name;
    }
}
