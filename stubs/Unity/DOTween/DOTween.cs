// Stand-in for DOTween (DG.Tweening): the DOTween static class, which also steps every running tween once per frame.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace DG.Tweening
{
    public static class DOTween
    {
        static List<Tween> running = new List<Tween>();
        static readonly Action<float> step = Step;

        static DOTween()
        {
            Engine.TweenStep = step;
            Engine.Resetting += () =>
            {
                foreach (var t in running) t.active = false;
                running = new List<Tween>();
            };
        }

        internal static void Add(Tween t)
        {
            if (Engine.TweenStep != step) Engine.TweenStep = step;
            running.Add(t);
        }

        internal static void Remove(Tween t) { running.Remove(t); }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
            => new TweenerCore<float>(null, getter, setter, endValue, duration, DOTweenValues.Lerp, DOTweenValues.Add);

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills every running tween of this target. Returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            int n = 0;
            // Matches only tweens whose target is this exact object; real DOTween's Kill also
            // matches tweens by id and takes an optional complete argument, which this stub lacks.
            foreach (var t in running.ToArray())
                if (t.active && ReferenceEquals(t.target, targetOrId)) { t.KillNow(); n++; }
            running.RemoveAll(t => !t.active);
            return n;
        }

        /// <summary>One frame: tweens created before this step start (or go on) by deltaTime.</summary>
        static void Step(float dt)
        {
            Cysharp.Threading.Tasks.UniTaskRunner.LogUnobserved();
            foreach (var t in running.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.KillNow(); continue; }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.KillNow();
                    UnityEngine.Debug.LogException(e);
                }
            }
            running.RemoveAll(t => !t.active);
            Cysharp.Threading.Tasks.UniTaskRunner.LogUnobserved();
        }
    }

    /// <summary>Unclamped interpolation and addition for the value types that tweens move.</summary>
    internal static class DOTweenValues
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * t;
        public static float Add(float a, float b) => a + b;

        public static UnityEngine.Vector2 Lerp(UnityEngine.Vector2 a, UnityEngine.Vector2 b, float t)
            => new UnityEngine.Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        public static UnityEngine.Vector2 Add(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
            => new UnityEngine.Vector2(a.x + b.x, a.y + b.y);

        public static UnityEngine.Vector3 Lerp(UnityEngine.Vector3 a, UnityEngine.Vector3 b, float t)
            => new UnityEngine.Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        public static UnityEngine.Vector3 Add(UnityEngine.Vector3 a, UnityEngine.Vector3 b)
            => new UnityEngine.Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static UnityEngine.Color Lerp(UnityEngine.Color a, UnityEngine.Color b, float t)
            => new UnityEngine.Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        public static UnityEngine.Color Add(UnityEngine.Color a, UnityEngine.Color b)
            => new UnityEngine.Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);

        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
            => new TweenerCore<T>(target, getter, setter, endValue, duration, lerp, add);
    }
}
