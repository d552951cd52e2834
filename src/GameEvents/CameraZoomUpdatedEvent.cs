/*
 * Event carrying an integer Index and a float OrthographicSize together.
 */
namespace GameEvents
{
    public class CameraZoomUpdatedEvent : GameEvent
    {
        public int Index;
        public float OrthographicSize;
    }
}
