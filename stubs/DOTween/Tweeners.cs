// Stand-in for DOTween (DG.Tweening): the concrete tweeners — a value tweener over float,
// Vector3 and Color (through a getter and setter) and the punch tweener.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Arithmetic for the value types tweens animate.</summary>
    internal abstract class ValueOps<T>
    {
        internal abstract T Add(T a, T b);
        internal abstract T Sub(T a, T b);
        internal abstract T Scale(T a, float k);
    }

    internal static class Ops
    {
        internal static readonly ValueOps<float> Float = new FloatOps();
        internal static readonly ValueOps<Vector3> V3 = new Vector3Ops();
        internal static readonly ValueOps<Color> Col = new ColorOps();

        sealed class FloatOps : ValueOps<float>
        {
            internal override float Add(float a, float b) { return a + b; }
            internal override float Sub(float a, float b) { return a - b; }
            internal override float Scale(float a, float k) { return a * k; }
        }

        sealed class Vector3Ops : ValueOps<Vector3>
        {
            internal override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
            internal override Vector3 Sub(Vector3 a, Vector3 b) { return a - b; }
            internal override Vector3 Scale(Vector3 a, float k) { return a * k; }
        }

        sealed class ColorOps : ValueOps<Color>
        {
            internal override Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
            internal override Color Sub(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
            internal override Color Scale(Color a, float k) { return new Color(a.r * k, a.g * k, a.b * k, a.a * k); }
        }
    }

    /// <summary>Animates a value from its value at start (read once by the getter) to an end value, writing
    /// each step through the setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly ValueOps<T> ops;
        readonly T given;                 // end value as passed (the start value after From())
        T startValue, change;

        /// <summary>Optional: computes the change from start to end (rotations take the short way).</summary>
        internal Func<T, T, T> changeRule;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, ValueOps<T> ops)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.ops = ops;
            given = endValue;
        }

        void Capture(T from, T to)
        {
            startValue = from;
            change = changeRule != null ? changeRule(from, to) : ops.Sub(to, from);
        }

        internal override void CaptureStart()
        {
            Capture(getter(), given);
        }

        internal override void ApplyFrom()
        {
            if (startupDone) return;
            startupDone = true;
            Capture(given, getter());
            setter(startValue);
        }

        internal override void RenderAt(int loopIndex, float pos, bool fireInternal)
        {
            setter(ops.Add(startValue, ops.Scale(change, EasedProgress(loopIndex, pos))));
        }
    }

    /// <summary>Shakes a Vector3 around its value at start: out to the punch, back past the start by the
    /// elasticity share, with vibrato swings dying down, ending where it began.</summary>
    internal sealed class PunchTweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 punch;
        readonly int vibrato;
        readonly float elasticity;
        Vector3 baseValue;

        internal PunchTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.punch = punch;
            this.vibrato = Math.Max(1, vibrato);
            this.elasticity = Mathf.Clamp01(elasticity);
        }

        internal override void CaptureStart()
        {
            baseValue = getter();
        }

        internal override void ApplyFrom()
        {
            // A punch has no from-value: it starts and ends at the current value.
        }

        /// <summary>Offset share of the punch at progress e: peaks at segment ends, alternating sign,
        /// shrinking linearly to zero at the end; linear inside each segment.</summary>
        float Share(float e)
        {
            int segments = vibrato + 1;             // swings plus the settle back
            float x = Mathf.Clamp01(e) * segments;
            int k = (int)Math.Floor(x);
            if (k >= segments) return 0f;
            float a = Peak(k - 1, segments);
            float b = Peak(k, segments);
            return a + (b - a) * (x - k);
        }

        float Peak(int k, int segments)
        {
            if (k < 0) return 0f;                   // start
            if (k >= segments - 1) return 0f;       // settled
            float decay = 1f - (float)k / (segments - 1);
            return (k & 1) == 0 ? decay : -decay * elasticity;
        }

        internal override void RenderAt(int loopIndex, float pos, bool fireInternal)
        {
            setter(baseValue + punch * Share(EasedProgress(loopIndex, pos)));
        }
    }
}
