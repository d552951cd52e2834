/*
 * Event whose only field holds the Character it concerns.
 */
namespace GameEvents
{
    public class EnterDefendEvent : GameEvent
    {
        public Character Character;
    }
}
