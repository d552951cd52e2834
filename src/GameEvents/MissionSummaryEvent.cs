/*
 * Event of integer tallies for damage, kills and players, plus a Win value and a SkipStats flag.
 */
namespace GameEvents
{
    public class MissionSummaryEvent : GameEvent
    {
        public int Damage;
        public int HatTricks;
        public int Kills;
        public int PlayersLost;
        public int PlayersSurvived;
        public bool SkipStats;
        public int Win;
    }
}
