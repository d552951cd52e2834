/*
 * Event carrying one IDisplay object in its DisplayItem field.
 */
namespace GameEvents
{
    public class ShowDisplayItemEvent : GameEvent
    {
        public IDisplay DisplayItem;
    }
}
