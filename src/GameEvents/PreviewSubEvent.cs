/*
 * Event carrying one Sub object in its Sub field.
 */
namespace GameEvents
{
    public class PreviewSubEvent : GameEvent
    {
        public Sub Sub;
    }
}
