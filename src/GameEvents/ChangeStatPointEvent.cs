/*
 * Event carrying a class, a stat Type, NewValue and PointsLeft.
 */
namespace GameEvents
{
    public class ChangeStatPointEvent : GameEvent
    {
        public Character.ClassType Class;
        public int NewValue;
        public int PointsLeft;
        public PlayerStat.Type Type;
    }
}
