/*
 * Event whose single payload is a LootContainer in Container.
 */
namespace GameEvents
{
    public class CollectLootEvent : GameEvent
    {
        public LootContainer Container;
    }
}
