// Stand-in for Cysharp UniTask: UniTask, UniTask<T> and UniTaskVoid as awaitable async return types.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// An awaitable with no result. The default value is an already completed task. Awaiting a
    /// completed task continues synchronously; otherwise the continuation runs inline when the task
    /// completes. Unlike the real library, awaiting the same task twice is allowed.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        /// <summary>Null means completed successfully.</summary>
        private readonly Promise _promise;

        internal UniTask(Promise promise)
        {
            _promise = promise;
        }

        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);

        internal static UniTask FromCanceled(CancellationToken token)
        {
            var promise = new Promise();
            promise.TrySetCanceled(token);
            return new UniTask(promise);
        }

        public Awaiter GetAwaiter() => new Awaiter(_promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Promise _promise;

            internal Awaiter(Promise promise)
            {
                _promise = promise;
            }

            public bool IsCompleted => _promise == null || _promise.IsCompleted;

            public void GetResult() => _promise?.ThrowIfFailed();

            public void OnCompleted(Action continuation)
            {
                if (_promise == null)
                    continuation();
                else
                    _promise.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>An awaitable with a result; see <see cref="UniTask"/>.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        /// <summary>Null means completed with <see cref="_result"/>.</summary>
        private readonly Promise<T> _promise;
        private readonly T _result;

        internal UniTask(Promise<T> promise)
        {
            _promise = promise;
            _result = default;
        }

        internal UniTask(T result)
        {
            _promise = null;
            _result = result;
        }

        public Awaiter GetAwaiter() => new Awaiter(_promise, _result);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Promise<T> _promise;
            private readonly T _result;

            internal Awaiter(Promise<T> promise, T result)
            {
                _promise = promise;
                _result = result;
            }

            public bool IsCompleted => _promise == null || _promise.IsCompleted;

            public T GetResult() => _promise == null ? _result : _promise.GetResult();

            public void OnCompleted(Action continuation)
            {
                if (_promise == null)
                    continuation();
                else
                    _promise.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>
    /// Return type of fire-and-forget async methods. An exception escaping such a method goes to
    /// Debug.LogException (an OperationCanceledException is dropped quietly).
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        /// <summary>Nothing to do: the method already runs, and its builder reports its exceptions.</summary>
        public void Forget()
        {
        }
    }
}
