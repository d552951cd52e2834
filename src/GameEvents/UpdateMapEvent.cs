/*
 * Event carrying one IScreenMap object in its Map field.
 */
namespace GameEvents
{
    public class UpdateMapEvent : GameEvent
    {
        public IScreenMap Map;
    }
}
