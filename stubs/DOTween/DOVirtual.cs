// Stand-in for DOTween's DG.Tweening.DOVirtual, written for this project.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>
        /// Calls callback once delay seconds have passed (real time unless ignoreTimeScale is false).
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.ignoreTimeScale = ignoreTimeScale;
            sequence.AddInterval(delay);
            sequence.onComplete = callback;
            return sequence;
        }
    }
}
