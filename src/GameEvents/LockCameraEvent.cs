/*
 * Event carrying one bool, Locked, which is false unless set.
 */
namespace GameEvents
{
    public class LockCameraEvent : GameEvent
    {
        public bool Locked;
    }
}
