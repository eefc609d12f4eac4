// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, SetDelay, SetLoops, From, SetUpdate,
// callbacks...), the Sequence builders (Append, Insert, intervals, callbacks) and play controls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Settings on a started or nested tween are ignored where the engine would lock them.

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return SetEase(t, ease, EaseCurves.DefaultOvershoot);
        }

        /// <summary>overshoot: Back overshoot (default 1.70158).</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
                t.easeOvershoot = overshoot;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startFired && t.parent == null) t.delay = delay < 0f ? 0f : delay;
            return t;
        }

        /// <summary>loops: -1 = infinite; 0 or 1 = once.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) SetLoops(t, loops, t.loopType);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.startFired)
            {
                t.loops = loops == 0 ? 1 : (loops < -1 ? -1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            if (t != null && t.active && t.parent == null)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = false;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onKill = action;
            return t;
        }

        /// <summary>Plays from the given value to the current one; the given value is applied at once.</summary>
        public static Tweener From(this Tweener t)
        {
            if (t != null && t.active) t.ApplyFrom();
            return t;
        }

        // ---- Sequence building ----

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.AddTween(s.LoopDuration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null) s.AddTween(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(s.LoopDuration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.AddCallback(atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.isComplete) t.isPlaying = true;
            return t;
        }

        /// <summary>Length with all loops and without the delay; infinite when it loops forever.</summary>
        public static float Duration(this Tween t)
        {
            return t.loops < 0 ? float.PositiveInfinity : t.LoopDuration * t.loops;
        }
    }
}
