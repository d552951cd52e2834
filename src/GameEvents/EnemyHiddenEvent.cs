/*
 * Event carrying one Character as its only payload field.
 */
namespace GameEvents
{
    public class EnemyHiddenEvent : GameEvent
    {
        public Character Character;
    }
}
