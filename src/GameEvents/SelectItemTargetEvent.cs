/*
 * Event carrying one Character, held in the field named Target.
 */
namespace GameEvents
{
    public class SelectItemTargetEvent : GameEvent
    {
        public Character Target;
    }
}
