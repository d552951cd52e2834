/*
 * Event whose only field holds the Character it concerns.
 */
namespace GameEvents
{
    public class SelectFollowCharacterEvent : GameEvent
    {
        public Character Character;
    }
}
