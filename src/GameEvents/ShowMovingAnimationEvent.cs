/*
 * Event whose only field holds the Character it concerns.
 */
namespace GameEvents
{
    public class ShowMovingAnimationEvent : GameEvent
    {
        public Character Character;
    }
}
