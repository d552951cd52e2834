/*
 * Event with a Character, an InCover flag and an IEntity Target.
 */
namespace GameEvents
{
    public class CoverChangeEvent : GameEvent
    {
        public Character Character;
        public bool InCover;
        public IEntity Target;
    }
}
