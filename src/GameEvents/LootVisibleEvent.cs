/*
 * Event carrying one Character, held in the field named Entity.
 */
namespace GameEvents
{
    public class LootVisibleEvent : GameEvent
    {
        public Character Entity;
    }
}
