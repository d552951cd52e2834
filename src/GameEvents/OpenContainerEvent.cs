/*
 * Event carrying one LootContainer object in its Container field.
 */
namespace GameEvents
{
    public class OpenContainerEvent : GameEvent
    {
        public LootContainer Container;
    }
}
