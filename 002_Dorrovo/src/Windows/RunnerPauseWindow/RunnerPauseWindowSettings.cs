/*
 * Defines the runner pause window's settings asset, which can be created from the Static Data
 * menu.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Windows.RunnerPauseWindow
{
    [CreateAssetMenu(fileName = nameof(RunnerPauseWindowSettings), menuName = "Static Data/RunnerPauseWindowSettings", order = 1800)]
    public sealed class RunnerPauseWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RunnerPauseWindowSettings);
        
        /// <summary>
        /// The key that resumes from the pause window. It is Escape unless changed on the asset.
        /// </summary>
        public Key CloseKey = Key.Escape;
    }
}
