/*
 * Event pairing a Character with an integer HealthChange amount.
 */
namespace GameEvents
{
    public class StatusHealthChangeEvent : GameEvent
    {
        public Character Character;
        public int HealthChange;
    }
}
