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
            internal override Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
            internal override Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
            internal override Vector3 Scale(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        }

        sealed class ColorOps : ValueOps<Color>
        {
            internal override Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
            internal override Color Sub(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
            internal override Color Scale(Color a, float k) { return new Color(a.r * k, a.g * k, a.b * k, a.a * k); }
        }
    }

    /// <summary>Animates a value read by a getter and written by a setter from its value at start to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly ValueOps<T> ops;
        readonly T given;                 // end value as passed (or the offset when relative)
        T startValue, endValue, change;

        /// <summary>Optional: computes the change from start to end (rotations take the short way).</summary>
        internal Func<T, T, T> changeRule;
        /// <summary>Optional: runs before the start value is read (rotations capture their base rotation).</summary>
        internal Action beforeStartup;
        /// <summary>When set, the start value is this instead of the getter's (relative tweens from zero).</summary>
        internal bool startFromZero;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, ValueOps<T> ops)
            : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.ops = ops;
            given = endValue;
        }

        T Current()
        {
            return startFromZero ? ops.Scale(given, 0f) : getter();
        }

        T Change(T from, T to)
        {
            return changeRule != null ? changeRule(from, to) : ops.Sub(to, from);
        }

        internal override void Startup()
        {
            if (startupDone) return;
            startupDone = true;
            if (isFrom) return;   // From() already set start and end
            if (beforeStartup != null) beforeStartup();
            startValue = Current();
            endValue = isRelative ? ops.Add(startValue, given) : given;
            change = Change(startValue, endValue);
        }

        internal override void ApplyFrom(bool relative)
        {
            if (startupDone) return;
            isFrom = true;
            startupDone = true;
            if (beforeStartup != null) beforeStartup();
            T current = Current();
            startValue = relative ? ops.Add(current, given) : given;
            endValue = current;
            change = Change(startValue, endValue);
            setter(startValue);
        }

        internal override void RenderAt(int loopIndex, float pos, bool fireInternal)
        {
            float e = EasedProgress(loopIndex, pos);
            T v = ops.Add(startValue, ops.Scale(change, e));
            setter(v);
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

        internal PunchTweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
            : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.punch = punch;
            this.vibrato = Math.Max(1, vibrato);
            this.elasticity = Mathf.Clamp01(elasticity);
        }

        internal override void Startup()
        {
            if (startupDone) return;
            startupDone = true;
            baseValue = getter();
        }

        internal override void ApplyFrom(bool relative)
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
            float f = x - k;
            float a = Peak(k - 1, segments);
            float b = Peak(k, segments);
            return a + (b - a) * f;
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
            float s = Share(EasedProgress(loopIndex, pos));
            setter(new Vector3(baseValue.x + punch.x * s, baseValue.y + punch.y * s, baseValue.z + punch.z * s));
        }
    }
}
