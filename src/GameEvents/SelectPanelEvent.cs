/*
 * Event carrying one UIPanel object in its Panel field.
 */
namespace GameEvents
{
    public class SelectPanelEvent : GameEvent
    {
        public UIPanel Panel;
    }
}
