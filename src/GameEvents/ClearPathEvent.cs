/*
 * Event carrying one flag, KeepTargetNode, which is false unless set.
 */
namespace GameEvents
{
    public class ClearPathEvent : GameEvent
    {
        public bool KeepTargetNode;
    }
}
