/*
 * Event carrying one Character in its Character field only.
 */
namespace GameEvents
{
    public class DeathEvent : GameEvent
    {
        public Character Character;
    }
}
