// Stand-in for DOTween (DG.Tweening): the DO* shortcuts on engine objects (Transform, RectTransform,
// UI graphics, Material) and the by-target controls (DOKill, DOComplete).
// Each tween reads and writes its target through the target's public properties; its target is the
// object the shortcut was called on.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- helpers ----

        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, ValueOps<T> ops)
        {
            ValueTweener<T> t = new ValueTweener<T>(get, set, end, duration, ops);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        static float Wrap180(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            else if (a < -180f) a += 360f;
            return a;
        }

        /// <summary>A rotation tween on a euler value: Fast takes the short way per axis, the AxisAdd modes add
        /// the value around world or local axes.</summary>
        static Tweener Rotate(object target, Func<Quaternion> read, Action<Quaternion> write, Vector3 end, float duration, RotateMode mode)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion baseRot = Quaternion.identity;
                bool local = mode == RotateMode.LocalAxisAdd;
                ValueTweener<Vector3> add = new ValueTweener<Vector3>(
                    () => Vector3.zero,
                    v => write(local ? baseRot * Quaternion.Euler(v) : Quaternion.Euler(v) * baseRot),
                    end, duration, Ops.V3);
                add.startFromZero = true;
                add.isRelative = true;
                add.beforeStartup = () => baseRot = read();
                add.target = target;
                DOTween.Register(add);
                return add;
            }
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(
                () => read().eulerAngles,
                v => write(Quaternion.Euler(v)),
                end, duration, Ops.V3);
            t.changeRule = (a, b) => new Vector3(Wrap180(b.x - a.x), Wrap180(b.y - a.y), Wrap180(b.z - a.z));
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        /// <summary>A blendable rotation: each step adds its share of the rotation to whatever the rotation is now,
        /// so several of them (and other changes) add up.</summary>
        static Tweener BlendableRotate(object target, Func<Quaternion> read, Action<Quaternion> write, Vector3 by, float duration, RotateMode mode)
        {
            Vector3 applied = Vector3.zero;
            bool local = mode == RotateMode.LocalAxisAdd;
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(
                () => applied,
                v =>
                {
                    Vector3 delta = v - applied;
                    applied = v;
                    Quaternion d = Quaternion.Euler(delta);
                    write(local ? read() * d : d * read());
                },
                by, duration, Ops.V3);
            t.startFromZero = true;
            t.isRelative = true;
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        /// <summary>A blendable tween: its start is the value at start, and each step adds only its own change.</summary>
        static Tweener Blendable<T>(object target, Func<T> read, Action<T> write, T end, float duration, ValueOps<T> ops)
        {
            bool has = false;
            T tracked = default(T);
            ValueTweener<T> t = new ValueTweener<T>(
                () => has ? tracked : read(),
                v =>
                {
                    T cur = has ? tracked : read();
                    write(ops.Add(read(), ops.Sub(v, cur)));
                    tracked = v;
                    has = true;
                },
                end, duration, ops);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        static Tweener Punch(object target, Func<Vector3> read, Action<Vector3> write, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            PunchTweener t = new PunchTweener(read, write, punch, duration, vibrato, elasticity);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        // ---- Transform: position ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, Ops.V3);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.x,
                v => { Vector3 p = target.position; p.x = v; target.position = p; },
                endValue, duration, Ops.Float);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.y,
                v => { Vector3 p = target.position; p.y = v; target.position = p; },
                endValue, duration, Ops.Float);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Ops.V3);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; },
                endValue, duration, Ops.Float);
        }

        // ---- Transform: scale ----

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Ops.V3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        // ---- Transform: rotation ----

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return BlendableRotate(target, () => target.rotation, q => target.rotation = q, byValue, duration, mode);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return BlendableRotate(target, () => target.localRotation, q => target.localRotation = q, byValue, duration, mode);
        }

        // ---- Transform: punches (around the value at start, ending there) ----

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        /// <summary>Punches the local euler angles.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 baseEuler = Vector3.zero;
            return Punch(target,
                () => { baseEuler = target.localRotation.eulerAngles; return baseEuler; },
                v => target.localRotation = Quaternion.Euler(v),
                punch, duration, vibrato, elasticity);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; },
                endValue, duration, Ops.Float);
        }

        // ---- UI graphics (Image, Text, ...) ----

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, Ops.Float);
        }

        public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
        {
            return Blendable(target, () => target.color, v => target.color = v, endValue, duration, Ops.Col);
        }

        /// <summary>endValue is clamped to 0..1.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            if (endValue > 1f) endValue = 1f;
            else if (endValue < 0f) endValue = 0f;
            return Make(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Ops.Float);
        }

        // ---- Material (main colour) ----

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Make(target, () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, Ops.Float);
        }

        // ---- controls by target ----

        /// <summary>Kills the tweens on this target (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>Sends the tweens on this target to their end, firing OnComplete; returns how many.</summary>
        public static int DOComplete(this Component target) { return DOTween.Complete(target); }
    }
}
