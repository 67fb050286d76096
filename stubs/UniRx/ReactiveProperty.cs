// Stand-in for UniRx's ReactiveProperty: a value that tells its subscribers its current value and each change.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    /// <summary>
    /// Subscribe raises OnNext with the current value at once; setting Value to a different value
    /// (EqualityComparer&lt;T&gt;.Default) raises OnNext on every subscriber. Dispose completes the subscribers.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private T _value;
        [NonSerialized] private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        [NonSerialized] private bool _disposed;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => _value = initialValue;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                if (_disposed) return;
                foreach (IObserver<T> observer in _observers.ToArray())
                    observer.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (_disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            _observers.Add(observer);
            observer.OnNext(_value);
            return Disposable.Create(() => _observers.Remove(observer));
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            IObserver<T>[] observers = _observers.ToArray();
            _observers.Clear();
            foreach (IObserver<T> observer in observers) observer.OnCompleted();
        }

        public override string ToString() => _value == null ? "(null)" : _value.ToString();
    }
}
