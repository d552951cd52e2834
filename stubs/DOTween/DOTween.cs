// Stand-in for DOTween's DG.Tweening.DOTween static API, written for this project.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Only a Color overload exists in this stub; DOTween's To also has overloads for float,
        /// int, Vector2, Vector3 and other value types.
        /// </summary>
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                Color from = getter();
                return t => setter(Lerp.C(from, endValue, t));
            });
        }

        /// <summary>
        /// Kills every running tween whose id or target is targetOrId; with complete they jump to
        /// their end first. Returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween tween in TweenManager.Running())
            {
                if (Equals(tween.id, targetOrId) || Equals(tween.target, targetOrId))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Whether a tween whose id or target is targetOrId is running.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween tween in TweenManager.Running())
            {
                if (targetOrId != null && (Equals(tween.id, targetOrId) || Equals(tween.target, targetOrId)))
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal static class Lerp
    {
        internal static float F(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 V2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(F(a.x, b.x, t), F(a.y, b.y, t));
        }

        internal static Vector3 V3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
        }

        internal static Color C(Color a, Color b, float t)
        {
            return new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t));
        }

        internal static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        internal static Vector2 Snap(Vector2 v, bool snapping)
        {
            return snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
        }

        internal static float Snap(float v, bool snapping)
        {
            return snapping ? Mathf.Round(v) : v;
        }
    }
}
