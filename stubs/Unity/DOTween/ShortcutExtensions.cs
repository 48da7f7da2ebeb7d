// Stand-in for DOTween (DG.Tweening): the Transform and Component shortcuts (DOScale, DOLocalMove, DOShakePosition, DOKill).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTweenValues.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTweenValues.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                DOTweenValues.Lerp, DOTweenValues.Add);

        /// <summary>A plain deterministic shake of the local position that ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true,
            ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
            => new ShakeTweener(target, duration, strength, vibrato, fadeOut);

        /// <summary>Kills every running tween whose target is this component.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
