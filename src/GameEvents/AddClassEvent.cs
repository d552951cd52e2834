/*
 * Event whose only payload is the CharacterClass in Class.
 */
namespace GameEvents
{
    public class AddClassEvent : GameEvent
    {
        public CharacterClass Class;
    }
}
