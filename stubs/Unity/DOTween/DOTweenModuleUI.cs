// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): RectTransform, Image, CanvasGroup and Slider shortcuts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// The snapping argument is ignored in this stub, here and in DOAnchorPosX, DOAnchorPosY
        /// and DOValue. In DOTween, true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTweenValues.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => DOTweenValues.Make(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => DOTweenValues.Make(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => DOTweenValues.Make(target, () => target.color, c => target.color = c, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => DOTweenValues.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTweenValues.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => DOTweenValues.Make(target, () => target.value, v => target.value = v, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);
    }
}
