// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI: RectTransform and Image shortcuts), written for this project.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only the RectTransform anchor and Image colour shortcuts exist in this stub; DOTween's UI
    /// module has many more, such as DOFade on CanvasGroup and Text.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return t => target.anchoredPosition = Lerp.Snap(Lerp.V2(from, endValue, t), snapping);
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return t => target.anchoredPosition = new Vector2(Lerp.Snap(Lerp.F(from, endValue, t), snapping), target.anchoredPosition.y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp.Snap(Lerp.F(from, endValue, t), snapping));
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return t => target.color = Lerp.C(from, endValue, t);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, Lerp.F(from, endValue, t));
                };
            });
        }
    }
}
