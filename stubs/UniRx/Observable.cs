// Stand-in for UniRx's Observable, Subscribe and Disposable: the frame-driven sources run on the engine stand-in's frames (EngineLoop.Update and Time.deltaTime), never on the wall clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Emits 0, 1, 2... on each EngineLoop.Update that follows the subscription.</summary>
        public static IObservable<long> EveryUpdate() => new FrameObservable(() => new EveryUpdateSource());

        /// <summary>Emits 0 once dueTime of frame time (Time.deltaTime summed) has passed, then 1, 2... every period.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => new FrameObservable(() => new TimerSource(dueTime, period));
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new ActionObserver<T>(onNext, null, null));
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new ActionDisposable(null);
        public static IDisposable Create(Action dispose) => new ActionDisposable(dispose);

        private sealed class ActionDisposable : IDisposable
        {
            private Action _dispose;
            public ActionDisposable(Action dispose) => _dispose = dispose;

            public void Dispose()
            {
                Action dispose = _dispose;
                _dispose = null;
                dispose?.Invoke();
            }
        }
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;
        private readonly Action<Exception> _onError;
        private readonly Action _onCompleted;

        public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            _onNext = onNext;
            _onError = onError;
            _onCompleted = onCompleted;
        }

        public void OnNext(T value) => _onNext?.Invoke(value);
        public void OnCompleted() => _onCompleted?.Invoke();

        public void OnError(Exception error)
        {
            // With no error handler, this stub logs the exception. UniRx's Subscribe(onNext)
            // passes an error handler that rethrows it instead.
            if (_onError != null) _onError(error);
            else Debug.LogException(error);
        }
    }

    /// <summary>A source that advances once a frame; each subscription gets its own.</summary>
    internal abstract class FrameSource
    {
        /// <summary>Runs one frame; returns false when the source has completed.</summary>
        public abstract bool Tick(IObserver<long> observer);
    }

    internal sealed class EveryUpdateSource : FrameSource
    {
        private long _count;

        public override bool Tick(IObserver<long> observer)
        {
            observer.OnNext(_count++);
            return true;
        }
    }

    internal sealed class TimerSource : FrameSource
    {
        private readonly double _period;
        private double _elapsed;
        private double _next;
        private long _count;

        public TimerSource(TimeSpan dueTime, TimeSpan period)
        {
            _next = Math.Max(0d, dueTime.TotalSeconds);
            _period = Math.Max(0d, period.TotalSeconds);
        }

        public override bool Tick(IObserver<long> observer)
        {
            _elapsed += Time.deltaTime;
            // A period shorter than a frame emits as many times as it fits; a zero period, once a frame.
            while (_elapsed >= _next - 1e-6)
            {
                observer.OnNext(_count++);
                _next = _period > 0d ? _next + _period : _elapsed + 1e-5;
            }
            return true;
        }
    }

    /// <summary>Every subscription to a frame-driven observable; ticked on EngineLoop.Update, dropped on EngineLoop.Resetting.</summary>
    internal sealed class FrameObservable : IObservable<long>
    {
        private static readonly List<Subscription> Active = new List<Subscription>();

        static FrameObservable()
        {
            EngineLoop.Update += TickAll;
            EngineLoop.Resetting += DropAll;
        }

        private readonly Func<FrameSource> _createSource;

        public FrameObservable(Func<FrameSource> createSource) => _createSource = createSource;

        public IDisposable Subscribe(IObserver<long> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            var subscription = new Subscription(_createSource(), observer);
            Active.Add(subscription);
            return subscription;
        }

        private static void TickAll()
        {
            foreach (Subscription subscription in Active.ToArray())
            {
                if (subscription.Disposed) continue;
                bool alive;
                try
                {
                    alive = subscription.Source.Tick(subscription);
                }
                catch (Exception e)
                {
                    alive = false;
                    Debug.LogException(e);
                }
                if (!alive) subscription.Dispose();
            }
        }

        private static void DropAll()
        {
            foreach (Subscription subscription in Active.ToArray()) subscription.Disposed = true;
            Active.Clear();
        }

        /// <summary>Passes values on until disposed, even in the middle of a frame's emissions.</summary>
        private sealed class Subscription : IDisposable, IObserver<long>
        {
            public Subscription(FrameSource source, IObserver<long> observer)
            {
                Source = source;
                Observer = observer;
            }

            public FrameSource Source { get; }
            public IObserver<long> Observer { get; }
            public bool Disposed { get; set; }

            public void OnNext(long value)
            {
                if (!Disposed) Observer.OnNext(value);
            }

            public void OnError(Exception error)
            {
                if (!Disposed) Observer.OnError(error);
            }

            public void OnCompleted()
            {
                if (!Disposed) Observer.OnCompleted();
            }

            public void Dispose()
            {
                Disposed = true;
                Active.Remove(this);
            }
        }
    }
}
