/*
 * Event pairing a Character with an integer Index in two fields.
 */
namespace GameEvents
{
    public class RotateAvatarEvent : GameEvent
    {
        public Character Character;
        public int Index;
    }
}
