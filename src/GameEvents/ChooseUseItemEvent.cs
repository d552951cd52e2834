/*
 * Event carrying an acting Character, an IUsable item and a target Character.
 */
namespace GameEvents
{
    public class ChooseUseItemEvent : GameEvent
    {
        public Character Character;
        public IUsable Item;
        public Character Target;
    }
}
