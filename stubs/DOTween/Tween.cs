// Stand-in for DOTween's DG.Tweening.Tween and Tweener (timeline, loops, callbacks), written for this project.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.Linear;
        internal bool ignoreTimeScale;
        internal bool autoKill = true;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal TweenCallback<int> onWaypointChange;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isSequenced;
        internal bool startupDone;
        internal bool isComplete;
        // Time since the start of the first loop.
        internal float position;

        internal float fullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal abstract void Startup();

        // t is the progress within the current loop, 0..1, already mirrored for yoyo loops.
        internal abstract void Render(float t);

        /// <summary>
        /// Moves the tween to the given time, renders it, and raises OnUpdate, then OnComplete
        /// (and the automatic kill) when the last loop ends.
        /// </summary>
        internal void Goto(float to)
        {
            if (!active)
            {
                return;
            }
            if (to < 0f) to = 0f;
            if (to > fullDuration) to = fullDuration;
            position = to;

            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }

            float t;
            if (duration <= 0f)
            {
                t = 1f;
            }
            else
            {
                int loop = (int) (to / duration);
                float local = to - loop * duration;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    local = duration;
                }
                t = local / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1)
                {
                    t = 1f - t;
                }
            }

            Render(t);
            if (onUpdate != null) onUpdate();

            if (!isComplete && to >= fullDuration)
            {
                isComplete = true;
                isPlaying = false;
                if (onComplete != null) onComplete();
                if (autoKill && !isSequenced)
                {
                    Kill(false);
                }
            }
        }

        /// <summary>
        /// With complete, first jumps to the end (for endless loops, the end of the current
        /// loop), then stops the tween for good and raises OnKill.
        /// </summary>
        internal virtual void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                if (loops < 0)
                {
                    if (duration > 0f)
                    {
                        Goto(((int) (position / duration) + 1) * duration);
                    }
                }
                else
                {
                    Goto(fullDuration);
                }
                if (!active)
                {
                    return;
                }
            }
            active = false;
            isPlaying = false;
            if (onKill != null) onKill();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return t * (2f - t);
                default:
                    return t;
            }
        }

        // Tweens stop when their target object has been destroyed.
        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return o is object && o == null;
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> startup;
        private Action<float> apply;

        // startup runs on the first update: it reads the start value and returns the function
        // that sets the value for an eased progress 0..1.
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            easeType = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            if (TargetDestroyed())
            {
                return;
            }
            apply = startup();
        }

        internal override void Render(float t)
        {
            if (apply == null || TargetDestroyed())
            {
                return;
            }
            apply(Evaluate(easeType, t));
        }
    }
}
