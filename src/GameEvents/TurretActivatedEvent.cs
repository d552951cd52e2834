/*
 * Event whose only field holds the Character it concerns.
 */
namespace GameEvents
{
    public class TurretActivatedEvent : GameEvent
    {
        public Character Character;
    }
}
