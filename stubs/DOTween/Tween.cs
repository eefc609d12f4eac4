// Stand-in for DOTween (DG.Tweening): Tween, the base of tweeners and sequences, with its play state,
// delay, loops, ease, callbacks and the goto logic that renders a position.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // ---- settings ----
        internal object target;
        internal float delay;
        internal int loops = 1;                 // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal float easeOvershoot = EaseCurves.DefaultOvershoot;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal bool isRelative;
        internal bool isFrom;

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

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
        }

        /// <summary>Length of one loop in seconds.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Captures start values (lazily, when the tween first needs to render).</summary>
        internal virtual void Startup() { startupDone = true; }

        /// <summary>Renders the given loop at the given position inside it (0..LoopDuration).</summary>
        internal abstract void RenderAt(int loopIndex, float pos, bool fireInternal);

        /// <summary>Called when a new loop begins after a crossed boundary (sequences rewind there).</summary>
        internal virtual void OnLoopBegins(int loopIndex, bool fireInternal) { }

        /// <summary>Whole length of a nested tween inside a sequence: delay plus all loops (infinite counts once).</summary>
        internal float NestedFullDuration
        {
            get { return delay + LoopDuration * (loops < 0 ? 1 : Math.Max(1, loops)); }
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
            if (!active) return;
            DOTween.KillTween(this, true);
        }

        internal void DoComplete(bool fireInternal)
        {
            EnsureStarted();
            if (!active) return;
            elapsedDelay = delay;
            float end;
            if (loops < 0)
            {
                // An infinite tween cannot reach its end; it jumps to the end of the current loop
                // and stops there as completed.
                float d = LoopDuration;
                int idx = completedLoops;
                if (!isComplete)
                {
                    RenderAt(idx, d, fireInternal);
                    isComplete = true;
                    isPlaying = false;
                    Fire(onStepComplete);
                    Fire(onComplete);
                }
                AutoKillIfDone();
                return;
            }
            end = LoopDuration * Math.Max(1, loops);
            if (!isComplete) GotoFull(end, fireInternal);
            AutoKillIfDone();
        }

        internal void AutoKillIfDone()
        {
            if (active && parent == null && isComplete) DOTween.KillTween(this, true);
        }

        internal void EnsureStarted()
        {
            if (!startupDone) Startup();
            if (!startFired)
            {
                startFired = true;
                Fire(onStart);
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
            EnsureStarted();
            if (!active || !isPlaying) return;
            GotoFull(fullPos + dt, true);
        }

        /// <summary>Renders a nested tween at a local time of its parent sequence (its delay included).</summary>
        internal void GotoNested(float local, bool fireInternal)
        {
            if (!active) return;
            if (target is UnityEngine.Object uo && uo == null) return;
            float t = local - delay;
            if (t < 0f)
            {
                if (startupDone) GotoFull(0f, false);
                return;
            }
            if (!startupDone) Startup();
            if (!startFired)
            {
                startFired = true;
                if (fireInternal) Fire(onStart);
            }
            GotoFull(t, fireInternal);
        }

        /// <summary>Jumps to a full position (loops included), rendering and firing the loop and
        /// completion callbacks that position reaches.</summary>
        internal void GotoFull(float to, bool fireCallbacks)
        {
            if (!startupDone) Startup();
            float d = LoopDuration;
            bool infinite = loops < 0;
            int total = infinite ? int.MaxValue : Math.Max(1, loops);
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
                pos = to - newLoops * d;
                if (pos < 0f) pos = 0f;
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
            float t = d > 0f ? pos / d : 1f;
            if (t > 1f) t = 1f;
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
        internal float duration;

        internal Tweener(float duration) : base(Ease.OutQuad)
        {
            this.duration = duration < 0f ? 0f : duration;
        }

        internal override float LoopDuration { get { return duration; } }

        /// <summary>Applies the from-value at once (From()).</summary>
        internal abstract void ApplyFrom(bool relative);
    }
}
