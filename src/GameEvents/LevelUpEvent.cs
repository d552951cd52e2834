/*
 * Event with a Character, a NewClass flag and a CharacterStats StatsChange.
 */
namespace GameEvents
{
    public class LevelUpEvent : GameEvent
    {
        public Character Character;
        public bool NewClass;
        public CharacterStats StatsChange;
    }
}
