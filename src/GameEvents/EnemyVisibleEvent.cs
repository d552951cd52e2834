/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class EnemyVisibleEvent : GameEvent
    {
        public Character Character;
    }
}
