/*
 * Lets a feedbacks player be awaited. It hooks a one-off listener on the player's OnComplete
 * event, plays the feedbacks, and the task completes when that event fires. TriggerUnityEvents is
 * switched on for the duration, and the finally block removes the listener and restores the flag
 * on both completion and cancellation.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using MoreMountains.Feedbacks;

namespace Dorrovo.Utils.Extensions
{
    public static class MmfPlayerExtensions
    {
        public static async UniTask PlayFeedbacksAsync(
            this MMF_Player player,
            CancellationToken cancellationToken = default
        )
        {
            UniTaskCompletionSource completionSource = new();

            void OnComplete() => completionSource.TrySetResult();

            // The event is created when absent so AddListener has an object to attach to.
            if (player.Events.OnComplete == null)
            {
                player.Events.OnComplete = new UnityEngine.Events.UnityEvent();
            }

            bool prevTriggerUnityEvents = player.Events.TriggerUnityEvents;
            player.Events.TriggerUnityEvents = true;

            player.Events.OnComplete.AddListener(OnComplete);

            player.PlayFeedbacks();

            try
            {
                await completionSource.Task.AttachExternalCancellation(cancellationToken);
            }
            catch (System.OperationCanceledException)
            {
                // On cancellation the feedbacks are stopped before the exception is rethrown to
                // the caller.
                player.StopFeedbacks();
                throw;
            }
            finally
            {
                player.Events.OnComplete.RemoveListener(OnComplete);
                player.Events.TriggerUnityEvents = prevTriggerUnityEvents;
            }
        }
    }
}
