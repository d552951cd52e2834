/*
 * Event carrying one bool, Fullscreen, which is false unless set.
 */
namespace GameEvents
{
    public class UpdateFullscreenEvent : GameEvent
    {
        public bool Fullscreen;
    }
}
