// Stand-in for Cysharp UniTask: UniTask.Delay, Yield, NextFrame, WaitWhile and WhenAll.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public readonly partial struct UniTask
    {
        /// <summary>
        /// Completes after that much game time (Time.deltaTime, or Time.unscaledDeltaTime with
        /// ignoreTimeScale), counted from the next frame. Delay(0) completes on the next frame.
        /// </summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming,
                cancellationToken, cancelImmediately);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => FrameLoop.Start(new DelayWait(delayTimeSpan, ignoreTimeScale, cancellationToken, cancelImmediately));

        /// <summary>Completes on the next frame's EngineLoop.Update (never within the calling frame).</summary>
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => FrameLoop.Start(new NextFrameWait(cancellationToken, cancelImmediately));

        /// <summary>Completes on the next frame's EngineLoop.Update.</summary>
        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => FrameLoop.Start(new NextFrameWait(cancellationToken, cancelImmediately));

        /// <summary>
        /// Checks the predicate now, then once a frame; completes when it returns false. An exception
        /// from the predicate fails the task.
        /// </summary>
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
            => FrameLoop.Start(new WaitWhileWait(predicate, cancellationToken, cancelImmediately));

        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>)tasks);

        /// <summary>
        /// Completes when every task has; the first task to fail or be canceled fails the whole at
        /// once with that exception.
        /// </summary>
        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            UniTask[] all = tasks.ToArray();
            var promise = new Promise();
            int remaining = all.Length;
            if (remaining == 0)
                return CompletedTask;

            foreach (UniTask task in all)
            {
                Awaiter awaiter = task.GetAwaiter();
                awaiter.OnCompleted(() =>
                {
                    try
                    {
                        awaiter.GetResult();
                    }
                    catch (Exception exception)
                    {
                        promise.TrySetException(exception);
                        return;
                    }

                    if (--remaining == 0)
                        promise.TrySetResult();
                });
            }
            return new UniTask(promise);
        }
    }
}
