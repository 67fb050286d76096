// Stand-in for Cysharp UniTask: Forget, AttachExternalCancellation and SuppressCancellationThrow.
using System;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>
        /// Lets the task run unobserved. If it fails, the exception goes to Debug.LogException
        /// (when it fails, even if that is right now); a cancellation is dropped quietly.
        /// </summary>
        public static void Forget(this UniTask task)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                try
                {
                    awaiter.GetResult();
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogException(exception);
                }
            });
        }

        /// <summary>
        /// A task that ends like this one, or throws OperationCanceledException as soon as the token
        /// is canceled (this one keeps running).
        /// </summary>
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            if (!cancellationToken.CanBeCanceled || awaiter.IsCompleted)
                return task;
            if (cancellationToken.IsCancellationRequested)
                return UniTask.FromCanceled(cancellationToken);

            var promise = new Promise();
            CancellationTokenRegistration registration =
                cancellationToken.Register(() => promise.TrySetCanceled(cancellationToken));
            awaiter.OnCompleted(() =>
            {
                registration.Dispose();
                try
                {
                    awaiter.GetResult();
                    promise.TrySetResult();
                }
                catch (Exception exception)
                {
                    promise.TrySetException(exception);
                }
            });
            return new UniTask(promise);
        }

        /// <summary>Awaiting gives true if the task was canceled, false if it completed; other exceptions still throw.</summary>
        public static UniTask<bool> SuppressCancellationThrow(this UniTask task)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            var promise = new Promise<bool>();
            awaiter.OnCompleted(() =>
            {
                try
                {
                    awaiter.GetResult();
                    promise.TrySetResult(false);
                }
                catch (OperationCanceledException)
                {
                    promise.TrySetResult(true);
                }
                catch (Exception exception)
                {
                    promise.TrySetException(exception);
                }
            });
            return new UniTask<bool>(promise);
        }
    }
}
