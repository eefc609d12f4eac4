// Stand-in for DOTween (DG.Tweening): the DOTween manager (active tweens, the engine's per-frame and
// fixed-step ticks, operations by target or id) and DOVirtual.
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

        static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            if (t.target != null && ReferenceEquals(t.target, targetOrId)) return true;
            return t.id != null && t.id.Equals(targetOrId);
        }

        static List<Tween> Find(object targetOrId)
        {
            List<Tween> list = new List<Tween>();
            foreach (Tween t in activeTweens)
            {
                if (t.active && t.parent == null && Matches(t, targetOrId)) list.Add(t);
            }
            return list;
        }

        // ---- public API ----

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Register(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(() => getter(), x => setter(x), endValue, duration, Ops.Float);
            Register(t);
            return t;
        }

        /// <summary>Kills the tweens with this target or id (completing them first if asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in Find(targetOrId))
            {
                if (!t.active) continue;
                if (complete) t.DoComplete(true);
                if (t.active) KillTween(t, true);
                n++;
            }
            return n;
        }

        /// <summary>Kills every tween (completing them first if asked); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            Tween[] all = activeTweens.ToArray();
            int n = 0;
            foreach (Tween t in all)
            {
                if (!t.active || t.parent != null) continue;
                if (complete)
                {
                    try { t.DoComplete(true); }
                    catch (Exception) { }
                }
                if (t.active) KillTween(t, true);
                n++;
            }
            activeTweens.Clear();
            return n;
        }

        /// <summary>Sends the tweens with this target or id to their end, firing OnComplete; returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in Find(targetOrId))
            {
                if (!t.active || t.isComplete) continue;
                t.DoComplete(withCallbacks);
                n++;
            }
            return n;
        }

        /// <summary>True if a tween with this target or id is alive, i.e. not killed (and, if asked, playing).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in Find(targetOrId))
            {
                if (!alsoCheckIfIsPlaying || t.isPlaying) return true;
            }
            return false;
        }

        public static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in Find(targetOrId))
            {
                if (t.isPlaying) { t.isPlaying = false; n++; }
            }
            return n;
        }

        public static int Play(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in Find(targetOrId))
            {
                if (!t.isPlaying && !t.isComplete) { t.isPlaying = true; n++; }
            }
            return n;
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
