// Stand-in for Cysharp UniTask: UniTaskCompletionSource and UniTaskCompletionSource<T>.
using System;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// A task completed by hand. Only the first TrySet call wins (it returns true); the awaiting
    /// code resumes inside that call.
    /// </summary>
    public class UniTaskCompletionSource
    {
        private readonly Promise _promise = new Promise();

        public UniTask Task => new UniTask(_promise);

        public bool TrySetResult() => _promise.TrySetResult();

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
            => _promise.TrySetCanceled(cancellationToken);

        public bool TrySetException(Exception exception) => _promise.TrySetException(exception);
    }

    public class UniTaskCompletionSource<T>
    {
        private readonly Promise<T> _promise = new Promise<T>();

        public UniTask<T> Task => new UniTask<T>(_promise);

        public bool TrySetResult(T result) => _promise.TrySetResult(result);

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
            => _promise.TrySetCanceled(cancellationToken);

        public bool TrySetException(Exception exception) => _promise.TrySetException(exception);
    }
}
