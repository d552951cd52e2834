// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Transform and Component shortcuts), written for this project.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Lerp.Snap(Lerp.V3(from, endValue, t), snapping);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = Lerp.Snap(Lerp.V3(from, endValue, t), snapping);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, Lerp.Snap(Lerp.F(from, endValue, t), snapping), p.z);
                };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return t => target.localScale = Lerp.V3(from, to, t);
            });
        }

        /// <summary>
        /// Shakes the scale towards scale + punch vibrato times, the swings shrinking to nothing;
        /// swings past the start are scaled by elasticity. Ends at the starting scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t =>
                {
                    float wave = Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato));
                    if (wave < 0f) wave *= elasticity;
                    float k = wave * (1f - t);
                    target.localScale = new Vector3(from.x + punch.x * k, from.y + punch.y * k, from.z + punch.z * k);
                };
            });
        }

        /// <summary>
        /// Moves along straight lines from the current position through every point of path at a
        /// constant speed. OnWaypointChange gets the index in path of each point reached.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // This stub ignores pathType, pathMode and resolution and always moves along straight
            // segments; in DOTween, PathType.CatmullRom gives a curved path.
            Tweener tween = null;
            tween = new Tweener(target, duration, () =>
            {
                List<Vector3> points = new List<Vector3>();
                points.Add(target.position);
                points.AddRange(path);
                // distances[i] is the path length from the start to points[i].
                float[] distances = new float[points.Count];
                for (int i = 1; i < points.Count; i++)
                {
                    distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                }
                float length = distances[points.Count - 1];
                int reported = -1;

                return t =>
                {
                    float d = t * length;
                    int segment = 1;
                    while (segment < points.Count - 1 && distances[segment] < d)
                    {
                        segment++;
                    }
                    if (points.Count == 1)
                    {
                        target.position = points[0];
                    }
                    else
                    {
                        float segmentLength = distances[segment] - distances[segment - 1];
                        float f = segmentLength > 0f ? (d - distances[segment - 1]) / segmentLength : 1f;
                        target.position = Lerp.V3(points[segment - 1], points[segment], Mathf.Clamp01(f));
                    }

                    // Points are indexed within path, which starts at points[1].
                    int reached = -1;
                    for (int i = 1; i < points.Count; i++)
                    {
                        if (distances[i] <= d || t >= 1f)
                        {
                            reached = i - 1;
                        }
                    }
                    while (reported < reached)
                    {
                        reported++;
                        if (tween.onWaypointChange != null)
                        {
                            tween.onWaypointChange(reported);
                        }
                    }
                };
            });
            return tween;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOPause(this Component target)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.Running())
            {
                if (Equals(tween.target, target) && tween.isPlaying)
                {
                    tween.isPlaying = false;
                    count++;
                }
            }
            return count;
        }

        public static int DOPlay(this Component target)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.Running())
            {
                if (Equals(tween.target, target) && !tween.isPlaying && !tween.isComplete)
                {
                    tween.isPlaying = true;
                    count++;
                }
            }
            return count;
        }
    }
}
