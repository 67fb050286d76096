// Stand-in for Cysharp UniTask: the async method builders behind `async UniTask`, `async UniTask<T>` and `async UniTaskVoid`.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks.CompilerServices
{
    /// <summary>
    /// Holds a copy of the compiler's state machine on the heap once the method first suspends, so
    /// every later resume runs that one copy.
    /// </summary>
    internal sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        public TStateMachine StateMachine;
        public readonly Action MoveNext;

        public StateMachineBox()
        {
            MoveNext = () => StateMachine.MoveNext();
        }

        /// <summary>
        /// Boxes the state machine on its first suspension. The builder lives inside the state
        /// machine, so the caller sets its own fields (promise, moveNext) before this copies it.
        /// </summary>
        public static Action Box(ref TStateMachine stateMachine, ref Action moveNext)
        {
            if (moveNext == null)
            {
                var box = new StateMachineBox<TStateMachine>();
                moveNext = box.MoveNext;
                box.StateMachine = stateMachine;
            }
            return moveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private Promise _promise;
        private Action _moveNext;

        public static AsyncUniTaskMethodBuilder Create() => default;

        /// <summary>Read by the caller right after Start: the promise exists if the method suspended or failed.</summary>
        public UniTask Task => new UniTask(_promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
            => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult() => _promise?.TrySetResult();

        public void SetException(Exception exception)
        {
            _promise ??= new Promise();
            _promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            // The stub creates a new promise for each suspended call. UniTask's builder instead
            // takes a pooled runner that holds both the promise and the state machine.
            _promise ??= new Promise();
            awaiter.OnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise();
            awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private Promise<T> _promise;
        private Action _moveNext;
        private T _result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => _promise != null ? new UniTask<T>(_promise) : new UniTask<T>(_result);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
            => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T result)
        {
            if (_promise != null)
                _promise.TrySetResult(result);
            else
                _result = result;
        }

        public void SetException(Exception exception)
        {
            _promise ??= new Promise<T>();
            _promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise<T>();
            awaiter.OnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise<T>();
            awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private Action _moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
            => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        /// <summary>Nobody awaits a UniTaskVoid, so its exception is logged here.</summary>
        public void SetException(Exception exception)
        {
            if (exception is not OperationCanceledException)
                UnityEngine.Debug.LogException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext));
    }
}
