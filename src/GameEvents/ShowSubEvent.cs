/*
 * Event carrying one Sub object in its Sub field.
 */
namespace GameEvents
{
    public class ShowSubEvent : GameEvent
    {
        public Sub Sub;
    }
}
