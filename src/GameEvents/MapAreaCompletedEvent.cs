/*
 * Event carrying one MapArea object in its MapArea field.
 */
namespace GameEvents
{
    public class MapAreaCompletedEvent : GameEvent
    {
        public MapArea MapArea;
    }
}
