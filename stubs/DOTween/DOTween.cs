// Stand-in for DOTween (DG.Tweening): the DOTween manager (active tweens, the engine's per-frame and
// fixed-step ticks, operations by target) and DOVirtual.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> activeTweens = new List<Tween>();

        // ---- engine ticks (called by the engine stand-in) ----

        /// <summary>Advances normal-update tweens: scaled time, or unscaled for independent ones.
        /// Tweens created during this call are first advanced by the next call.</summary>
        public static void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            Tick(UpdateType.Normal, deltaTime, unscaledDeltaTime);
        }

        /// <summary>Advances SetUpdate(UpdateType.Fixed) tweens by one fixed step.</summary>
        public static void EngineFixedUpdate(float fixedDeltaTime)
        {
            Tick(UpdateType.Fixed, fixedDeltaTime, fixedDeltaTime);
        }

        static void Tick(UpdateType kind, float dt, float unscaledDt)
        {
            if (activeTweens.Count == 0) return;
            Tween[] snapshot = activeTweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active || t.parent != null || t.updateType != kind) continue;
                if (t.TargetDestroyed)
                {
                    KillTween(t, false);
                    continue;
                }
                if (!t.isPlaying) continue;
                try
                {
                    t.Advance(t.isIndependentUpdate ? unscaledDt : dt);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose target fails is dropped silently, like a destroyed target.
                    UnityEngine.Debug.LogWarning("DOTween: tween dropped after an error: " + e.Message);
                    KillTween(t, false);
                    continue;
                }
                t.AutoKillIfDone();
            }
        }

        // ---- bookkeeping ----

        internal static void Register(Tween t)
        {
            activeTweens.Add(t);
        }

        internal static void RemoveFromActive(Tween t)
        {
            activeTweens.Remove(t);
        }

        internal static void KillTween(Tween t, bool fireOnKill)
        {
            if (!t.active) return;
            t.active = false;
            t.isPlaying = false;
            activeTweens.Remove(t);
            if (t is Sequence s) s.KillNested();
            if (fireOnKill) Tween.Fire(t.onKill);
        }

        /// <summary>The live root tweens whose target is this object (none for null).</summary>
        static List<Tween> Find(object target)
        {
            return activeTweens.FindAll(t => target != null && ReferenceEquals(t.target, target));
        }

        // ---- public API ----

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, () => getter(), x => setter(x), endValue, duration, Ops.Float);
        }

        /// <summary>Kills the tweens with this target (completing them first if asked); returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in Find(target))
            {
                if (!t.active) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        /// <summary>Kills every tween; returns how many.</summary>
        public static int KillAll()
        {
            Tween[] all = activeTweens.ToArray();
            int n = 0;
            foreach (Tween t in all)
            {
                if (!t.active || t.parent != null) continue;
                KillTween(t, true);
                n++;
            }
            activeTweens.Clear();
            return n;
        }

        /// <summary>Sends the tweens with this target to their end, firing OnComplete; returns how many.</summary>
        public static int Complete(object target)
        {
            int n = 0;
            foreach (Tween t in Find(target))
            {
                if (!t.active || t.isComplete) continue;
                t.DoComplete(false);
                n++;
            }
            return n;
        }

        /// <summary>True if a tween with this target is alive, i.e. not killed.</summary>
        public static bool IsTweening(object target)
        {
            return Find(target).Count > 0;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds; by default independent of Time.timeScale.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence();
            s.AddInterval(delay);
            s.onStepComplete = callback;
            s.isIndependentUpdate = ignoreTimeScale;
            return s;
        }
    }
}
