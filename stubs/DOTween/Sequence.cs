// Stand-in for DOTween's DG.Tweening.Sequence (child tweens and callbacks on one timeline), written for this project.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastTime = -1f;

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        internal void AddTween(Tween tween)
        {
            // Only a killed sequence or a null tween is refused here; DOTween also refuses a
            // killed tween, a tween already nested in a sequence, and any addition once the
            // sequence has started.
            if (!active || tween == null)
            {
                return;
            }
            tween.isSequenced = true;
            // A nested tween cannot loop forever; it plays one loop.
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            items.Add(new Item { time = duration, tween = tween });
            duration += tween.fullDuration;
        }

        internal void AddCallback(TweenCallback callback)
        {
            // Unlike DOTween, this stub still adds callbacks and intervals after the sequence has
            // started playing.
            if (!active)
            {
                return;
            }
            items.Add(new Item { time = duration, callback = callback });
        }

        internal void AddInterval(float interval)
        {
            if (!active)
            {
                return;
            }
            duration += interval;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float t)
        {
            float time = Evaluate(easeType, t) * duration;
            if (time < lastTime && loopType == LoopType.Restart)
            {
                // A new loop began: finish the previous one, then replay from the start.
                RenderAt(duration, true);
                foreach (Item item in items)
                {
                    if (item.tween != null) item.tween.isComplete = false;
                }
                lastTime = -1f;
            }
            RenderAt(time, time >= lastTime);
            lastTime = time;
        }

        private void RenderAt(float time, bool forward)
        {
            foreach (Item item in items.ToArray())
            {
                if (item.callback != null)
                {
                    if (forward && item.time > lastTime && item.time <= time)
                    {
                        item.callback();
                    }
                    continue;
                }

                Tween child = item.tween;
                float local = time - item.time;
                if (local < 0f)
                {
                    if (!forward && child.startupDone)
                    {
                        child.isComplete = false;
                        child.Goto(0f);
                    }
                    continue;
                }
                if (forward && child.isComplete)
                {
                    continue;
                }
                if (!forward)
                {
                    child.isComplete = false;
                }
                child.Goto(local);
            }
        }

        internal override void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            base.Kill(complete);
            foreach (Item item in items)
            {
                if (item.tween != null) item.tween.Kill(false);
            }
        }
    }
}
