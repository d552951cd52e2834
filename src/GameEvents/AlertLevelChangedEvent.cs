/*
 * Event carrying one AlertLevel value in its AlertLevel field.
 */
namespace GameEvents
{
    public class AlertLevelChangedEvent : GameEvent
    {
        public AlertLevel AlertLevel;
    }
}
