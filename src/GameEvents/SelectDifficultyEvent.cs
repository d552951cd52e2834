/*
 * Event carrying one Mission.Difficulty value in its Difficulty field.
 */
namespace GameEvents
{
    public class SelectDifficultyEvent : GameEvent
    {
        public Mission.Difficulty Difficulty;
    }
}
