// Stand-in for DOTween (DG.Tweening): Tween, the base of tweeners and sequences, with its play state,
// delay, loops, ease, callbacks and the goto logic that renders a position.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // ---- settings ----
        internal readonly object target;
        internal float delay;
        internal int loops = 1;                 // -1 = infinite, else 1 or more (SetLoops keeps it so)
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal float easeOvershoot = EaseCurves.DefaultOvershoot;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;

        internal TweenCallback onStart, onStepComplete, onComplete, onKill;

        // ---- state ----
        internal Sequence parent;               // set when nested: the sequence controls it
        internal bool active = true;            // false once killed
        internal bool isPlaying = true;         // tweens play as soon as they are created
        internal bool isComplete;
        internal bool startupDone;
        internal bool startFired;
        internal float elapsedDelay;
        internal float fullPos;                 // position with loops, without the delay
        internal int completedLoops;

        /// <summary>A new tween on target (null for none), registered with DOTween: it plays from the next tick.</summary>
        internal Tween(object target, Ease defaultEase)
        {
            this.target = target;
            ease = defaultEase;
            DOTween.Register(this);
        }

        /// <summary>Length of one loop in seconds.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Renders the given loop at the given position inside it (0..LoopDuration).</summary>
        internal abstract void RenderAt(int loopIndex, float pos, bool fireInternal);

        /// <summary>Called when a new loop begins after a crossed boundary (sequences rewind there).</summary>
        internal virtual void OnLoopBegins(int loopIndex, bool fireInternal) { }

        /// <summary>Captures the start values; runs once, when the tween first needs to render.</summary>
        internal virtual void CaptureStart() { }

        internal void Startup()
        {
            if (startupDone) return;
            startupDone = true;
            CaptureStart();
        }

        /// <summary>Whole length of a nested tween inside a sequence: delay plus all loops (infinite counts once).</summary>
        internal float NestedFullDuration
        {
            get { return delay + LoopDuration * Math.Max(1, loops); }
        }

        // ---- public read-only info ----

        /// <summary>Time position with loops included and delay excluded.</summary>
        public float fullPosition
        {
            get { return fullPos; }
        }

        // ---- control (root tweens only; nested tweens are controlled by their sequence) ----

        public void Kill(bool complete = false)
        {
            if (!active || parent != null) return;
            if (complete) DoComplete(true);
            DOTween.KillTween(this, true);
        }

        internal void DoComplete(bool fireInternal)
        {
            EnsureStarted(true);
            if (!active) return;
            elapsedDelay = delay;
            if (!isComplete)
            {
                if (loops > 0)
                {
                    GotoFull(LoopDuration * loops, fireInternal);
                }
                else
                {
                    // An infinite tween cannot reach its end; it jumps to the end of the current loop
                    // and stops there as completed.
                    RenderAt(completedLoops, LoopDuration, fireInternal);
                    isComplete = true;
                    isPlaying = false;
                    Fire(onStepComplete);
                    Fire(onComplete);
                }
            }
            AutoKillIfDone();
        }

        internal void AutoKillIfDone()
        {
            if (active && parent == null && isComplete) DOTween.KillTween(this, true);
        }

        /// <summary>Captures the start values and, the first time, fires OnStart if asked.</summary>
        internal void EnsureStarted(bool fireOnStart)
        {
            Startup();
            if (!startFired)
            {
                startFired = true;
                if (fireOnStart) Fire(onStart);
            }
        }

        // ---- stepping ----

        /// <summary>Advances a root tween by dt seconds (delay first).</summary>
        internal void Advance(float dt)
        {
            if (!active || !isPlaying || isComplete) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            EnsureStarted(true);
            if (!active || !isPlaying) return;
            GotoFull(fullPos + dt, true);
        }

        /// <summary>Renders a nested tween at a local time of its parent sequence (its delay included).</summary>
        internal void GotoNested(float local, bool fireInternal)
        {
            float t = local - delay;
            if (t < 0f)
            {
                if (startupDone) GotoFull(0f, false);
                return;
            }
            EnsureStarted(fireInternal);
            GotoFull(t, fireInternal);
        }

        /// <summary>Jumps to a full position (loops included), rendering and firing the loop and
        /// completion callbacks that position reaches.</summary>
        internal void GotoFull(float to, bool fireCallbacks)
        {
            Startup();
            float d = LoopDuration;
            bool infinite = loops < 0;
            int total = infinite ? int.MaxValue : loops;
            if (to < 0f) to = 0f;
            int prevLoops = completedLoops;
            int newLoops;
            int renderIndex;
            float pos;
            bool done;
            if (d <= 0f)
            {
                // Zero-length: any step reaches the end.
                newLoops = infinite ? prevLoops + 1 : total;
                renderIndex = infinite ? prevLoops : total - 1;
                pos = 0f;
                done = !infinite;
                to = 0f;
            }
            else if (!infinite && to >= d * total)
            {
                to = d * total;
                newLoops = total;
                renderIndex = total - 1;
                pos = d;
                done = true;
            }
            else
            {
                newLoops = (int)Math.Floor(to / d);
                pos = Math.Max(0f, to - newLoops * d);
                renderIndex = newLoops;
                done = false;
            }

            int crossed = newLoops - prevLoops;
            if (crossed > 0 && d > 0f && !(done && crossed == 1))
            {
                // Finish the loop that was running, then begin the new one.
                RenderAt(prevLoops, d, fireCallbacks);
                if (!active) return;
                if (!done) OnLoopBegins(renderIndex, fireCallbacks);
                if (!active) return;
            }
            completedLoops = newLoops;
            fullPos = to;
            RenderAt(renderIndex, pos, fireCallbacks);
            if (!active) return;
            isComplete = done;
            if (done) isPlaying = false;

            if (fireCallbacks || parent == null)
            {
                int steps = crossed > 0 ? Math.Min(crossed, 16) : 0;
                for (int i = 0; i < steps && active; i++) Fire(onStepComplete);
                if (done && active) Fire(onComplete);
            }
        }

        /// <summary>Progress (eased, may overshoot) of a loop at position pos, mirrored on Yoyo's odd loops.</summary>
        internal float EasedProgress(int loopIndex, float pos)
        {
            float d = LoopDuration;
            float t = d > 0f ? Math.Min(1f, pos / d) : 1f;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = 1f - t;
            return EaseCurves.Evaluate(ease, t, easeOvershoot);
        }

        /// <summary>Runs a callback; an error inside it is logged and does not stop the tween engine.</summary>
        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try
            {
                cb();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("DOTween callback error: " + e);
            }
        }

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object uo && uo == null; }
        }
    }

    /// <summary>A tween that animates one value from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        readonly float duration;

        internal Tweener(object target, float duration) : base(target, Ease.OutQuad)
        {
            this.duration = Math.Max(0f, duration);
        }

        internal override float LoopDuration { get { return duration; } }

        /// <summary>Applies the from-value at once and makes the value at this moment the end (From()).</summary>
        internal abstract void ApplyFrom();
    }
}
