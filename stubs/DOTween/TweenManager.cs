// Stand-in for DOTween's update loop: advances every running tween once per engine frame, written for this project.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        private static int lastFrame;

        // Host.Reset clears Tick and restarts the frame count: tweens from before a reset are
        // dropped and the manager subscribes again.
        internal static void Add(Tween tween)
        {
            if (Time.frameCount < lastFrame)
            {
                tweens.Clear();
            }
            lastFrame = Time.frameCount;
            Host.Tick -= Update;
            Host.Tick += Update;
            tweens.Add(tween);
        }

        internal static List<Tween> Running()
        {
            return tweens.FindAll(t => t.active && !t.isSequenced);
        }

        private static void Update()
        {
            if (Time.frameCount < lastFrame)
            {
                tweens.Clear();
            }
            lastFrame = Time.frameCount;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.isSequenced || !tween.isPlaying)
                {
                    continue;
                }
                if (tween.TargetDestroyed())
                {
                    tween.active = false;
                    tween.isPlaying = false;
                    continue;
                }
                float dt = tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                // What a tween's callback throws is logged as a warning and stops that tween only; the others go on.
                try
                {
                    tween.Goto(tween.position + dt);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarningFormat("tween stopped: its callback {0} threw: {1}", e.TargetSite, e.Message);
                    tween.active = false;
                    tween.isPlaying = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }
    }
}
