/*
 * Event carrying one LootContainer in its Container field only.
 */
namespace GameEvents
{
    public class CollectContainerEvent : GameEvent
    {
        public LootContainer Container;
    }
}
