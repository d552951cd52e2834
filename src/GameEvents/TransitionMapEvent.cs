/*
 * Event with a MapArea, a Zone and a DOTween TweenCallback OnComplete.
 */
using DG.Tweening;

namespace GameEvents
{
    public class TransitionMapEvent : GameEvent
    {
        public MapArea MapArea;
        public TweenCallback OnComplete;
        public Zone Zone;
    }
}
