/*
 * Event carrying one string, eventId, as its only payload.
 */
namespace GameEvents
{
    public class GameAchievementEvent : GameEvent
    {
        public string eventId;
    }
}
