// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, SetDelay, SetLoops, From, SetUpdate,
// callbacks...), the Sequence builders (Append, Join, Insert, intervals, callbacks) and play controls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Settings on a started or nested tween are ignored where the engine would lock them.

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
                t.easeOvershoot = EaseCurves.DefaultOvershoot;
                t.easePeriod = 0f;
            }
            return t;
        }

        /// <summary>overshoot: Back overshoot (default 1.70158) or Elastic amplitude.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
                t.easeOvershoot = overshoot;
                t.easePeriod = 0f;
            }
            return t;
        }

        /// <summary>Elastic amplitude and period (Back uses the first as overshoot).</summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
                t.easeOvershoot = amplitude;
                t.easePeriod = period;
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
            if (t != null && t.active && !t.startFired)
            {
                t.loops = loops == 0 ? 1 : (loops < -1 ? -1 : loops);
            }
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

        /// <summary>Makes the end value an offset from the value at start.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t != null && t.active && !t.startupDone) t.isRelative = isRelative;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>true: driven by unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null && t.active && t.parent == null)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStepComplete = action;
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
            return From(t, false);
        }

        /// <summary>isRelative: the from-value is the current value plus the given one.</summary>
        public static Tweener From(this Tweener t, bool isRelative)
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.ApplyFrom(isRelative || t.isRelative);
            }
            return t;
        }

        // ---- Sequence building ----

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.AddTween(s.Length, t);
            return s;
        }

        /// <summary>Inserts at the start of the previous Append/Insert/Join.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) s.AddTween(s.LastAppendStart, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s == null || t == null || !s.CanBuild() || t.parent != null || !t.active) return s;
            s.ShiftAll(t.NestedFullDuration);
            s.AddTween(0f, t);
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

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null) s.ShiftAll(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(s.Length, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(0f, callback);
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

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        /// <summary>Back to the start values and plays again (delay again too unless told not to).</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            Rewind(t, includeDelay);
            t.isPlaying = true;
        }

        /// <summary>Back to the start values, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (t.startupDone) t.GotoFull(0f, false);
            if (!t.active) return;
            t.completedLoops = 0;
            t.fullPos = 0f;
            t.isComplete = false;
            t.isPlaying = false;
            if (includeDelay) t.elapsedDelay = 0f;
        }
    }
}
