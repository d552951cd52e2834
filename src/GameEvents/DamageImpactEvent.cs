/*
 * Event whose single payload is a DamageEvent instance in DamageEvent.
 */
namespace GameEvents
{
    public class DamageImpactEvent : GameEvent
    {
        public DamageEvent DamageEvent;
    }
}
