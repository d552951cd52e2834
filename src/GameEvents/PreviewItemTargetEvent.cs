/*
 * Event carrying one Character, held in the field named Target.
 */
namespace GameEvents
{
    public class PreviewItemTargetEvent : GameEvent
    {
        public Character Target;
    }
}
