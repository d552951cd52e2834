/*
 * Event carrying a class, a stat Type and an integer Value.
 */
namespace GameEvents
{
    public class ClickStatPointEvent : GameEvent
    {
        public Character.ClassType Class;
        public PlayerStat.Type Type;
        public int Value;
    }
}
