/*
 * Event carrying one string Key as its only payload.
 */
namespace GameEvents
{
    public class ShowTutorialBoxEvent : GameEvent
    {
        public string Key;
    }
}
