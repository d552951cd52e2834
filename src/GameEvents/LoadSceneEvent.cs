/*
 * Event carrying one string in its Name field, nothing else.
 */
namespace GameEvents
{
    public class LoadSceneEvent : GameEvent
    {
        public string Name;
    }
}
