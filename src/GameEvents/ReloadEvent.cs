/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ReloadEvent : GameEvent
    {
        public Character Character;
    }
}
