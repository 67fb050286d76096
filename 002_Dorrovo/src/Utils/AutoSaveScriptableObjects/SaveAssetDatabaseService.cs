using System;
using System.Threading;
using Cysharp.Threading.Tasks;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Dorrovo.Utils.AutoSaveScriptableObjects
{
    /// <summary>
    /// Debounces editor asset saves so that repeated edits lead to a single save.
    /// </summary>
    public static class SaveAssetDatabaseService
    {
        private static CancellationTokenSource _cancellationTokenSource;

        public static void SaveWithDelay(AutoSaveType autoSaveType)
        {
            SaveAsync(autoSaveType).Forget();
        }

        private static async UniTask SaveAsync(AutoSaveType autoSaveType)
        {
            if (autoSaveType == AutoSaveType.None)
            {
                return;
            }

            // A new request cancels the pending delay, so only the latest request saves.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new();

            int delayMs;
            
            switch (autoSaveType)
            {
                case AutoSaveType.Seconds5:
                    delayMs = 5000;
                    break;
                case AutoSaveType.Minute1:
                    delayMs = 60000;
                    break;
                case AutoSaveType.Minutes5:
                    delayMs = 300000;
                    break;
                // Any other type saves on the next Update, with no wait.
                default:
                    delayMs = 0;
                    break;
            }

            // When cancelled, the await throws, so Save is skipped for the superseded request.
            await UniTask.Delay(delayMs, cancellationToken: _cancellationTokenSource.Token,
                cancelImmediately: false, delayTiming: PlayerLoopTiming.Update);

            Save();
        }


        public static void Save()
        {
#if UNITY_EDITOR
            AssetDatabase.SaveAssets();
#endif
        }
    }
}
