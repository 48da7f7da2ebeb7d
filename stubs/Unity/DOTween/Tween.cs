// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, the callback type and the enums the game uses.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutQuad, OutBack }

    public enum ShakeRandomnessMode { Full, Harmonic }

    /// <summary>Base of tweeners and sequences. Driven by DOTween's step, or by the sequence it is in.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal bool complete;
        internal Sequence owner;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.Add(this);
        }

        /// <summary>Reads start values (first step of the tween).</summary>
        internal abstract void Begin();

        /// <summary>Sets the target for a time in [0, duration].</summary>
        internal abstract void Goto(float time);

        internal virtual void OnKill() { }

        /// <summary>Advances by dt. Returns true when the tween finished (final value set, OnComplete run).</summary>
        internal bool Advance(float dt)
        {
            if (!active) return true;
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            bool done = elapsed >= duration;
            Goto(done ? duration : elapsed);
            if (!done || !active) return !active;
            complete = true;
            active = false;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
            return true;
        }

        internal void KillNow()
        {
            if (!active) return;
            active = false;
            OnKill();
        }

        /// <summary>A tween whose target (a UnityEngine.Object) was destroyed.</summary>
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.OutQuad: return -p * (p - 2);
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float q = p - 1;
                    return q * q * ((s + 1) * q + s) + 1;
                default: return p;
            }
        }
    }

    /// <summary>A tween of one value of a target.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration) { }

        internal bool relative;
        internal abstract void FromCurrent();
        internal abstract void FromValue(float value, bool setImmediately);
    }

    /// <summary>A tween of a value of type T through a getter and a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T startValue, endValue;
        bool hasStart;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Begin()
        {
            if (hasStart) return; // From set it
            startValue = getter();
            if (relative) endValue = add(startValue, endValue);
        }

        internal override void Goto(float time)
        {
            float p = duration > 0 ? Math.Min(time / duration, 1f) : 1f;
            setter(p >= 1 ? endValue : lerp(startValue, endValue, Evaluate(ease, p)));
        }

        // From(): the target jumps to the given end value and tweens back to where it is now.
        internal override void FromCurrent()
        {
            T current = getter();
            startValue = relative ? add(current, endValue) : endValue;
            endValue = current;
            hasStart = true;
            setter(startValue);
        }

        // From(value): start at value, end at the given end value.
        internal override void FromValue(float value, bool setImmediately)
        {
            if (!(this is TweenerCore<float> f)) throw new InvalidOperationException("From(float) needs a float tween.");
            f.startValue = value;
            f.hasStart = true;
            if (relative) f.endValue = f.add(value, f.endValue);
            if (setImmediately) f.setter(value);
        }
    }

    /// <summary>A shake of a transform's local position; ends at the start position.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        readonly UnityEngine.Transform transform;
        readonly float strength;
        readonly int vibrato;
        readonly bool fadeOut;
        UnityEngine.Vector3 origin;

        internal ShakeTweener(UnityEngine.Transform transform, float duration, float strength, int vibrato, bool fadeOut)
            : base(duration)
        {
            target = transform;
            this.transform = transform;
            this.strength = strength;
            this.vibrato = Math.Max(1, vibrato);
            this.fadeOut = fadeOut;
        }

        internal override void Begin() { origin = transform.localPosition; }

        internal override void Goto(float time)
        {
            float p = duration > 0 ? Math.Min(time / duration, 1f) : 1f;
            if (p >= 1) { transform.localPosition = origin; return; }
            float amp = strength * (fadeOut ? 1 - p : 1);
            double turn = 2 * Math.PI * vibrato * p;
            transform.localPosition = new UnityEngine.Vector3(origin.x + amp * (float)Math.Sin(turn),
                origin.y + amp * (float)Math.Sin(turn * 0.5), origin.z);
        }

        internal override void FromCurrent() { }
        internal override void FromValue(float value, bool setImmediately) { }
    }

    /// <summary>Tweens played on one timeline: Append after everything so far, Join alongside the last Append.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> startTimes = new List<float>();
        float lastAppendStart;

        internal Sequence() : base(0) { ease = Ease.Linear; }

        internal void Add(Tween t, bool join)
        {
            if (t == null) return;
            DOTween.Remove(t);
            t.owner = this;
            float start = join ? lastAppendStart : duration;
            if (!join) lastAppendStart = start;
            children.Add(t);
            startTimes.Add(start);
            duration = Math.Max(duration, start + t.duration);
        }

        internal override void Begin() { }

        internal override void Goto(float time)
        {
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[i];
                if (!c.active || time < startTimes[i]) continue;
                if (c.TargetGone) { c.KillNow(); continue; }
                try
                {
                    // Bring the child to its own local time (its end once the sequence ends).
                    float local = time >= duration ? c.duration : time - startTimes[i];
                    c.Advance(local - c.elapsed);
                }
                catch (Exception e)
                {
                    c.KillNow();
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal override void OnKill()
        {
            foreach (var c in children) c.KillNow();
        }
    }
}
