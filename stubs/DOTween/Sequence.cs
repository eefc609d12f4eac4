// Stand-in for DOTween (DG.Tweening): Sequence, a timeline of nested tweens, intervals and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float start;
            internal Tween tween;            // null for a callback
            internal TweenCallback callback;
            internal bool done;              // tween fully rendered at its end / callback fired
        }

        readonly List<Item> items = new List<Item>();   // by start time; equal starts in the order added
        float length;                        // timeline length of one loop
        float lastPos;                       // last rendered timeline position

        internal Sequence() : base(null, Ease.Linear)
        {
        }

        internal override float LoopDuration { get { return length; } }

        // ---- building (a sequence is locked once it has started) ----

        internal void AddTween(float at, Tween t)
        {
            if (t == null || t.parent != null || !t.active) return;
            at = Math.Max(0f, at);
            if (!Add(new Item { start = at, tween = t })) return;
            DOTween.RemoveFromActive(t);
            t.parent = this;
            t.isPlaying = true;
            length = Math.Max(length, at + t.NestedFullDuration);
        }

        internal void AddCallback(float at, TweenCallback cb)
        {
            at = Math.Max(0f, at);
            if (Add(new Item { start = at, callback = cb })) length = Math.Max(length, at);
        }

        internal void AddInterval(float interval)
        {
            if (active && !startupDone) length += interval;
        }

        bool Add(Item item)
        {
            if (!active || startupDone) return false;
            items.Insert(items.FindLastIndex(x => x.start <= item.start) + 1, item);
            return true;
        }

        // ---- rendering ----

        internal override void RenderAt(int loopIndex, float pos, bool fireInternal)
        {
            // The sequence's own ease maps its time (Linear by default).
            RenderTimeline(length > 0f ? EasedProgress(loopIndex, pos) * length : pos, fireInternal);
        }

        internal override void OnLoopBegins(int loopIndex, bool fireInternal)
        {
            if (loopType == LoopType.Yoyo) return;   // Yoyo just runs the timeline backwards
            // Restart: back to the start for the next loop.
            RenderTimeline(0f, false);
            foreach (Item it in items) it.done = false;
        }

        void RenderTimeline(float p, bool fireInternal)
        {
            if (p >= lastPos)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item it = items[i];
                    if (it.start > p || it.done) continue;
                    if (it.callback != null)
                    {
                        it.done = true;
                        if (fireInternal) Fire(it.callback);
                        continue;
                    }
                    if (!it.tween.active) continue;
                    float local = p - it.start;
                    float full = it.tween.NestedFullDuration;
                    if (!RenderNested(it.tween, Math.Min(local, full), fireInternal) || local >= full) it.done = true;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    Item it = items[i];
                    if (it.callback != null)
                    {
                        if (it.start > p) it.done = false;
                        continue;
                    }
                    if (!it.tween.active || !it.tween.startupDone) continue;
                    if (it.start > lastPos) continue;
                    float local = p - it.start;
                    if (local >= it.tween.NestedFullDuration) continue;
                    it.done = false;
                    RenderNested(it.tween, Math.Max(local, 0f), false);
                }
            }
            lastPos = p;
        }

        /// <summary>Renders a nested tween; false when its target is destroyed or it failed (safe mode: the
        /// sequence goes on without it).</summary>
        static bool RenderNested(Tween t, float local, bool fireInternal)
        {
            if (t.TargetDestroyed) return false;
            try
            {
                t.GotoNested(local, fireInternal);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: nested tween dropped: " + e.Message);
                return false;
            }
        }

        /// <summary>Kills the nested tweens with their sequence.</summary>
        internal void KillNested()
        {
            foreach (Item it in items)
            {
                if (it.tween != null) it.tween.active = false;
            }
        }
    }
}
