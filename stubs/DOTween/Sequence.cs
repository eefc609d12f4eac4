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
            internal int order;
        }

        readonly List<Item> items = new List<Item>();
        float length;                        // timeline length of one loop
        float lastPos;                       // last rendered timeline position
        int orderCounter;
        bool sorted = true;

        internal Sequence() : base(Ease.Linear)
        {
        }

        internal override float LoopDuration { get { return length; } }

        // ---- building ----

        internal bool CanBuild()
        {
            // A sequence is locked once it has started.
            return active && !startupDone;
        }

        internal void AddTween(float at, Tween t)
        {
            if (t == null || !CanBuild()) return;
            if (t.parent != null || !t.active) return;
            DOTween.RemoveFromActive(t);
            t.parent = this;
            t.isPlaying = true;
            if (at < 0f) at = 0f;
            items.Add(new Item { start = at, tween = t, order = orderCounter++ });
            sorted = false;
            float end = at + t.NestedFullDuration;
            if (end > length) length = end;
        }

        internal void AddCallback(float at, TweenCallback cb)
        {
            if (!CanBuild()) return;
            if (at < 0f) at = 0f;
            items.Add(new Item { start = at, callback = cb, order = orderCounter++ });
            sorted = false;
            if (at > length) length = at;
        }

        internal void AddInterval(float interval)
        {
            if (!CanBuild()) return;
            length += interval;
        }

        internal float Length { get { return length; } }

        void Sort()
        {
            if (sorted) return;
            items.Sort((a, b) =>
            {
                int c = a.start.CompareTo(b.start);
                return c != 0 ? c : a.order.CompareTo(b.order);
            });
            sorted = true;
        }

        internal override void Startup()
        {
            startupDone = true;
            Sort();
        }

        // ---- rendering ----

        internal override void RenderAt(int loopIndex, float pos, bool fireInternal)
        {
            float d = length;
            float p = pos;
            if (d > 0f)
            {
                // The sequence's own ease maps its time (Linear by default).
                p = EasedProgress(loopIndex, pos) * d;
            }
            RenderTimeline(p, fireInternal);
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
            Sort();
            if (p >= lastPos)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item it = items[i];
                    if (it.start > p) continue;
                    if (it.callback != null)
                    {
                        if (it.done) continue;
                        it.done = true;
                        if (fireInternal) Fire(it.callback);
                        continue;
                    }
                    if (it.done || !it.tween.active) continue;
                    float local = p - it.start;
                    float full = it.tween.NestedFullDuration;
                    if (it.tween.TargetDestroyed) { it.done = true; continue; }
                    try
                    {
                        it.tween.GotoNested(Math.Min(local, full), fireInternal);
                    }
                    catch (Exception e)
                    {
                        // Safe mode: a nested tween that fails is dropped, the sequence goes on.
                        UnityEngine.Debug.LogWarning("DOTween: nested tween dropped: " + e.Message);
                        it.done = true;
                        continue;
                    }
                    if (local >= full) it.done = true;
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
                    float full = it.tween.NestedFullDuration;
                    if (local >= full) continue;
                    it.done = false;
                    if (it.tween.TargetDestroyed) continue;
                    try
                    {
                        it.tween.GotoNested(Math.Max(local, 0f), false);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning("DOTween: nested tween dropped: " + e.Message);
                    }
                }
            }
            lastPos = p;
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
