// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences, advanced by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A timeline of Duration seconds per loop. Goto(position) shows it at a position in 0..FullDuration
    /// (delay not counted); the root ones are moved by DOTween's frame update.
    /// </summary>
    public abstract class Tween
    {
        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopType = LoopType.Restart;
        internal Ease EaseType;
        internal bool Unscaled;
        internal GameObject Link;
        internal bool HasLink;
        internal TweenCallback CompleteCallback;
        internal Sequence Parent;
        internal bool Killed;
        /// <summary>Seconds played, delay included (root tweens only); summed in double so frame times add up exactly.</summary>
        internal double Elapsed;
        /// <summary>Inside a sequence: the complete callback was raised since the last rewind.</summary>
        internal bool CompleteRaised;

        internal float FullDuration => Loops < 0 ? float.PositiveInfinity : Duration * Loops;

        internal abstract void Goto(float position);
        internal abstract void Rewind();

        /// <summary>Splits a position into its loop and the progress within that loop (0..1 as played forward).</summary>
        internal void Locate(float position, out int loop, out float local)
        {
            if (Duration <= 0f)
            {
                loop = Loops < 0 ? 0 : Math.Max(0, Loops - 1);
                local = 1f;
                return;
            }
            if (Loops >= 0 && position >= FullDuration)
            {
                loop = Loops - 1;
                local = 1f;
                return;
            }
            loop = (int)Math.Floor(position / Duration);
            float within = position - loop * Duration;
            if (loop > 0 && within <= 0f)
            {
                // Exactly on a loop boundary: the end of the loop just played.
                loop--;
                within = Duration;
            }
            local = Mathf.Clamp01(within / Duration);
        }

        /// <summary>The position where this tween completes: its end, or for endless loops the end of the current loop.</summary>
        internal float CompletePosition(float position)
        {
            if (Loops >= 0) return FullDuration;
            if (Duration <= 0f) return 0f;
            return ((float)Math.Floor(Math.Max(0f, position) / Duration) + 1f) * Duration;
        }

        internal void RaiseComplete() => CompleteCallback?.Invoke();
    }

    public abstract class Tweener : Tween { }

    /// <summary>Moves one value from where it is when the tween starts to an end value.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _end;
        private T _start;
        private bool _started;

        public TweenerCore(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _lerp = lerp;
            Duration = Math.Max(0f, duration);
            EaseType = DOTween.defaultEaseType;
        }

        internal override void Goto(float position)
        {
            if (!_started)
            {
                _started = true;
                _start = _getter();
            }
            Locate(position, out int loop, out float local);
            if (LoopType == LoopType.Yoyo && (loop & 1) == 1) local = 1f - local;
            float eased = EaseCurves.Evaluate(EaseType, local);
            _setter(eased == 0f ? _start : eased == 1f ? _end : _lerp(_start, _end, eased));
        }

        internal override void Rewind()
        {
            if (_started) _setter(_start);
            CompleteRaised = false;
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public float End => Start + (Tween == null ? 0f : Tween.Delay + Tween.FullDuration);
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastAppendStart;
        /// <summary>Where the timeline was last shown within its loop; -1 before the first show.</summary>
        private float _previous = -1f;
        private int _previousLoop;

        internal Sequence() => EaseType = Ease.Linear;

        public Sequence Append(Tween t)
        {
            if (!Nest(t)) return this;
            _lastAppendStart = Duration;
            Place(Duration, t);
            return this;
        }

        public Sequence Join(Tween t)
        {
            if (!Nest(t)) return this;
            Place(_lastAppendStart, t);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!Nest(t)) return this;
            Place(Math.Max(0f, atPosition), t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastAppendStart = Duration;
            Duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _lastAppendStart = Duration;
            if (callback != null) _items.Add(new Item { Start = Duration, Callback = callback });
            return this;
        }

        private bool Nest(Tween t)
        {
            if (t == null || t.Killed || t.Parent != null || t == this) return false;
            t.Parent = this;
            // A nested tween cannot loop forever: it would never let the sequence go on.
            if (t.Loops < 0) t.Loops = 1;
            return true;
        }

        private void Place(float start, Tween t)
        {
            var item = new Item { Start = start, Tween = t };
            _items.Add(item);
            Duration = Math.Max(Duration, item.End);
        }

        internal override void Goto(float position)
        {
            Locate(position, out int loop, out float local);
            while (_previousLoop < loop)
            {
                // Finish the loop being played, then start the next one.
                bool backward = LoopType == LoopType.Yoyo && (_previousLoop & 1) == 1;
                Move(backward ? 0f : Duration);
                _previousLoop++;
                if (LoopType != LoopType.Yoyo)
                {
                    RewindItems();
                    _previous = -1f;
                }
            }
            if (loop < _previousLoop) _previousLoop = loop;
            if (LoopType == LoopType.Yoyo && (loop & 1) == 1) local = 1f - local;
            Move(EaseCurves.Evaluate(EaseType, local) * Duration);
        }

        /// <summary>Shows the timeline at a position within one loop, updating only what lies between there and the last position.</summary>
        private void Move(float to)
        {
            float from = _previous;
            if (to >= from)
            {
                foreach (Item item in _items.ToArray())
                {
                    if (item.Callback != null)
                    {
                        if (item.Start > from && item.Start <= to) item.Callback();
                    }
                    else if (!item.Tween.Killed && item.Start <= to && item.End > from)
                        GotoChild(item, to);
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    Item item = _items[i];
                    if (item.Tween != null && !item.Tween.Killed && item.End >= to && item.Start < from)
                        GotoChild(item, to);
                }
            }
            _previous = to;
        }

        private static void GotoChild(Item item, float to)
        {
            Tween child = item.Tween;
            float position = to - item.Start - child.Delay;
            if (position < 0f)
            {
                child.Rewind();
                return;
            }
            // Frame times add up in floats, so a child counts as at its start or end this close to it.
            if (position >= child.FullDuration - TweenPlayer.Tolerance) position = child.FullDuration;
            else if (position < TweenPlayer.Tolerance) position = 0f;
            child.Goto(position);
            if (position >= child.FullDuration && !child.CompleteRaised)
            {
                child.CompleteRaised = true;
                child.RaiseComplete();
            }
        }

        private void RewindItems()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
                _items[i].Tween?.Rewind();
        }

        internal override void Rewind()
        {
            RewindItems();
            _previous = -1f;
            _previousLoop = 0;
            CompleteRaised = false;
        }
    }
}
