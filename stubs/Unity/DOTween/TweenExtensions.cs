// Stand-in for DOTween (DG.Tweening): the chain methods on tweens (settings and control) that the game calls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>End value becomes an offset from the start value.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tweener
        {
            t.relative = isRelative;
            return t;
        }

        /// <summary>The target jumps to the given end value now and tweens back to its current value.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.FromCurrent();
            return t;
        }

        /// <summary>A float tween starts at fromValue (set on the target at once if setImmediately).</summary>
        public static T From<T>(this T t, float fromValue, bool setImmediately = true) where T : Tweener
        {
            t.FromValue(fromValue, setImmediately);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, false);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(t, true);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            t?.KillNow();
        }

        /// <summary>Running (not killed, not finished).</summary>
        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsComplete(this Tween t) => t != null && t.complete;

        /// <summary>Tweens play on their own; kept for callers.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }
}
