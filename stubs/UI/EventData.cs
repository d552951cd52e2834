// Stand-in for Unity UI's event data classes (UnityEngine.EventSystems), written for this project.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        // The camera of the canvas that was pressed; null for screen-space overlay canvases.
        public Camera pressEventCamera { get; set; }
    }
}
