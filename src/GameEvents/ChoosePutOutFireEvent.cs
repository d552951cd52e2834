/*
 * Event whose only field holds the Character it concerns.
 */
namespace GameEvents
{
    public class ChoosePutOutFireEvent : GameEvent
    {
        public Character Character;
    }
}
