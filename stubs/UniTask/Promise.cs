// Stand-in for Cysharp UniTask: the small promise every UniTask of this stand-in waits on. Single-threaded; continuations run inline.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// A one-shot result slot. Completing it runs the waiting continuations at once, on the
    /// caller's thread (the one main thread); a continuation added after completion runs at once.
    /// </summary>
    internal class Promise
    {
        private enum State { Pending, Succeeded, Faulted, Canceled }

        private State _state;
        private ExceptionDispatchInfo _error;
        private List<Action> _continuations;

        public bool IsCompleted => _state != State.Pending;
        public bool IsCanceled => _state == State.Canceled;

        public bool TrySetResult() => TryComplete(State.Succeeded, null);

        /// <summary>An OperationCanceledException cancels the promise instead of faulting it.</summary>
        public bool TrySetException(Exception exception)
        {
            if (exception is OperationCanceledException canceled)
                return TrySetCanceled(canceled);
            return TryComplete(State.Faulted, ExceptionDispatchInfo.Capture(exception));
        }

        public bool TrySetCanceled(OperationCanceledException exception = null)
            => TryComplete(State.Canceled, ExceptionDispatchInfo.Capture(exception ?? new OperationCanceledException()));

        public bool TrySetCanceled(CancellationToken token)
            => TrySetCanceled(new OperationCanceledException(token));

        public void OnCompleted(Action continuation)
        {
            if (IsCompleted)
            {
                Run(continuation);
                return;
            }

            (_continuations ??= new List<Action>()).Add(continuation);
        }

        /// <summary>Throws the stored exception (OperationCanceledException when canceled).</summary>
        public void ThrowIfFailed()
        {
            if (_state == State.Pending)
                throw new InvalidOperationException("UniTask is not completed yet; await it instead.");
            _error?.Throw();
        }

        private bool TryComplete(State state, ExceptionDispatchInfo error)
        {
            if (IsCompleted)
                return false;

            _state = state;
            _error = error;

            List<Action> continuations = _continuations;
            _continuations = null;
            if (continuations != null)
                foreach (Action continuation in continuations)
                    Run(continuation);
            return true;
        }

        /// <summary>
        /// The awaiting state machines never throw out of here; an outside continuation that does is
        /// logged, so a tween or frame loop that completed this promise keeps running.
        /// </summary>
        private static void Run(Action continuation)
        {
            try
            {
                continuation();
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
            }
        }
    }

    internal sealed class Promise<T> : Promise
    {
        private T _result;

        public bool TrySetResult(T result)
        {
            if (IsCompleted)
                return false;
            _result = result;
            return TrySetResult();
        }

        public T GetResult()
        {
            ThrowIfFailed();
            return _result;
        }
    }
}
