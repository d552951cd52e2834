/*
 * Event carrying one MapArea, read by listeners from MapArea.
 */
namespace GameEvents
{
    public class AdvanceToMapAreaEvent : GameEvent
    {
        public MapArea MapArea;
    }
}
