/*
 * Event carrying one IEntity object in its Entity field.
 */
namespace GameEvents
{
    public class RefreshStatsEvent : GameEvent
    {
        public IEntity Entity;
    }
}
