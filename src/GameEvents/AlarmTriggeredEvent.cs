/*
 * Event carrying one Character, held in the field named Turret.
 */
namespace GameEvents
{
    public class AlarmTriggeredEvent : GameEvent
    {
        public Character Turret;
    }
}
