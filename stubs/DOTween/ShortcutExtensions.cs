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
            return new ValueTweener<T>(target, get, set, end, duration, ops);
        }

        /// <summary>A tween of one coordinate (0 = x, 1 = y, 2 = z) of a vector; the other coordinates stay
        /// as they are at each step.</summary>
        static Tweener Coordinate(object target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration)
        {
            return Make(target, () => get()[axis], v => { Vector3 p = get(); p[axis] = v; set(p); }, end, duration, Ops.Float);
        }

        /// <summary>A tween of a colour's alpha; r, g and b stay as they are at each step.</summary>
        static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return Make(target, () => get().a, v => { Color c = get(); c.a = v; set(c); }, end, duration, Ops.Float);
        }

        /// <summary>A blendable tween from start (read when the tween starts) to end: each step adds only its
        /// own change since the last step to the value as it is now, so several of them (and other changes)
        /// add up.</summary>
        static Tweener Blendable<T>(object target, Func<T> start, Action<T> addChange, T end, float duration, ValueOps<T> ops)
        {
            T applied = default(T);
            return Make(target, () => applied = start(), v => { addChange(ops.Sub(v, applied)); applied = v; }, end, duration, ops);
        }

        static float Wrap180(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            else if (a < -180f) a += 360f;
            return a;
        }

        /// <summary>A blendable rotation by euler angles, added around world (WorldAxisAdd) or local
        /// (LocalAxisAdd) axes.</summary>
        static Tweener BlendableRotate(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 by, float duration, RotateMode mode)
        {
            bool local = mode == RotateMode.LocalAxisAdd;
            return Blendable(target, () => Vector3.zero, d =>
            {
                Quaternion q = Quaternion.Euler(d);
                set(local ? get() * q : q * get());
            }, by, duration, Ops.V3);
        }

        // ---- Transform: position ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, Ops.V3);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Coordinate(target, () => target.position, p => target.position = p, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Coordinate(target, () => target.position, p => target.position = p, 1, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Ops.V3);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Coordinate(target, () => target.localPosition, p => target.localPosition = p, 1, endValue, duration);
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

        /// <summary>Euler angles the short way per axis (RotateMode.Fast, the only mode the scripts use here).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode != RotateMode.Fast) throw new NotSupportedException("DOLocalRotate supports RotateMode.Fast only");
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(target,
                () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, Ops.V3);
            t.changeRule = (a, b) => new Vector3(Wrap180(b.x - a.x), Wrap180(b.y - a.y), Wrap180(b.z - a.z));
            return t;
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
            return new PunchTweener(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        /// <summary>Punches the local euler angles.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new PunchTweener(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v),
                punch, duration, vibrato, elasticity);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Coordinate(target, () => target.anchoredPosition, p => target.anchoredPosition = p, 1, endValue, duration);
        }

        // ---- UI graphics (Image, Text, ...) ----

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
        {
            return Blendable(target, () => target.color, d => target.color = Ops.Col.Add(target.color, d), endValue, duration, Ops.Col);
        }

        /// <summary>endValue is clamped to 0..1.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Ops.Float);
        }

        // ---- Material (main colour) ----

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // ---- controls by target ----

        /// <summary>Kills the tweens on this target (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>Sends the tweens on this target to their end, firing OnComplete; returns how many.</summary>
        public static int DOComplete(this Component target) { return DOTween.Complete(target); }
    }
}
