// Stand-in for Cysharp UniTask: the frame-driven waits behind Delay, Yield, NextFrame and WaitWhile.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Only PlayerLoopTiming.Update is used by the game; every wait runs on EngineLoop.Update, which
    /// the engine raises once a frame after the behaviours' Update.
    /// </summary>
    public enum PlayerLoopTiming
    {
        Update,
    }

    /// <summary>
    /// Checks the pending waits once a frame on EngineLoop.Update. There is no clock and no thread:
    /// time passes only as Time.deltaTime frames. EngineLoop.Resetting drops every pending wait
    /// (their awaiters then never resume).
    /// </summary>
    internal static class FrameLoop
    {
        private static readonly List<FrameWait> Waits = new List<FrameWait>();
        private static bool _hooked;
        private static int _generation;

        public static UniTask Start(FrameWait wait)
        {
            if (!wait.Promise.IsCompleted)
            {
                Hook();
                Waits.Add(wait);
            }
            return new UniTask(wait.Promise);
        }

        private static void Hook()
        {
            if (_hooked)
                return;
            _hooked = true;
            EngineLoop.Update += Tick;
            EngineLoop.Resetting += Drop;
        }

        /// <summary>Unhooks too, so a fresh engine gets fresh subscriptions on the next wait.</summary>
        private static void Drop()
        {
            Waits.Clear();
            _generation++;
            EngineLoop.Update -= Tick;
            EngineLoop.Resetting -= Drop;
            _hooked = false;
        }

        /// <summary>
        /// Only the waits present when the tick starts are checked: a wait started by a resumed
        /// continuation during this tick is first checked on the next frame.
        /// </summary>
        private static void Tick()
        {
            int generation = _generation;
            int count = Waits.Count;
            for (int i = 0; i < count; i++)
            {
                bool finished = Waits[i].Tick();
                if (generation != _generation)
                    return; // a continuation reset the engine
                if (finished)
                    Waits[i] = null;
            }
            Waits.RemoveAll(wait => wait == null);
        }
    }

    /// <summary>One pending wait: cancellation and frame checks shared by Delay, Yield and WaitWhile.</summary>
    internal abstract class FrameWait
    {
        public readonly Promise Promise = new Promise();

        private readonly CancellationToken _token;
        private readonly int _startFrame = Time.frameCount;
        private readonly CancellationTokenRegistration _registration;

        /// <param name="cancelImmediately">
        /// True: the await throws inside token.Cancel(). False: the cancellation is seen at the next
        /// frame's check.
        /// </param>
        protected FrameWait(CancellationToken token, bool cancelImmediately)
        {
            _token = token;
            if (token.IsCancellationRequested)
                Promise.TrySetCanceled(token);
            else if (cancelImmediately && token.CanBeCanceled)
                _registration = token.Register(() => Promise.TrySetCanceled(token));
        }

        /// <summary>Decides whether the wait is over; called once a frame.</summary>
        /// <param name="isLaterFrame">False during the frame the wait was started in.</param>
        protected abstract bool IsReady(bool isLaterFrame);

        /// <summary>Returns true once the wait is over (completed, canceled or failed).</summary>
        public bool Tick()
        {
            if (!Promise.IsCompleted && _token.IsCancellationRequested)
            {
                Finish();
                Promise.TrySetCanceled(_token);
            }

            if (Promise.IsCompleted)
            {
                Finish();
                return true;
            }

            bool ready;
            try
            {
                ready = IsReady(Time.frameCount != _startFrame);
            }
            catch (Exception exception)
            {
                Finish();
                Promise.TrySetException(exception);
                return true;
            }

            if (!ready)
                return false;
            Finish();
            Promise.TrySetResult();
            return true;
        }

        private void Finish() => _registration.Dispose();
    }

    /// <summary>Waits a span of game time, counted from the frame after the one it started in.</summary>
    internal sealed class DelayWait : FrameWait
    {
        /// <summary>Absorbs float rounding, so 1 s is 30 frames at 30 fps, not 31.</summary>
        private const double Tolerance = 1e-6;

        private readonly double _seconds;
        private readonly bool _ignoreTimeScale;
        private double _elapsed;

        public DelayWait(TimeSpan delay, bool ignoreTimeScale, CancellationToken token, bool cancelImmediately)
            : base(token, cancelImmediately)
        {
            _seconds = delay.TotalSeconds;
            _ignoreTimeScale = ignoreTimeScale;
        }

        protected override bool IsReady(bool isLaterFrame)
        {
            if (!isLaterFrame)
                return false;
            _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            return _elapsed + Tolerance >= _seconds;
        }
    }

    /// <summary>Completes on the EngineLoop.Update of the next frame.</summary>
    internal sealed class NextFrameWait : FrameWait
    {
        public NextFrameWait(CancellationToken token, bool cancelImmediately)
            : base(token, cancelImmediately)
        {
        }

        protected override bool IsReady(bool isLaterFrame) => isLaterFrame;
    }

    /// <summary>Completes on the first check (now, then once a frame) where the predicate is false.</summary>
    internal sealed class WaitWhileWait : FrameWait
    {
        private readonly Func<bool> _predicate;

        public WaitWhileWait(Func<bool> predicate, CancellationToken token, bool cancelImmediately)
            : base(token, cancelImmediately)
        {
            _predicate = predicate;
            if (!Promise.IsCompleted)
                Tick();
        }

        protected override bool IsReady(bool isLaterFrame) => !_predicate();
    }
}
