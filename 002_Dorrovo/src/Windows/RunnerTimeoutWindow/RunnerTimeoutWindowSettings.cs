/*
 * Defines the runner timeout window's settings asset, which can be created from the Static Data
 * menu at menu order 1800, the same order the other runner window settings use.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.RunnerTimeoutWindow
{
    [CreateAssetMenu(fileName = nameof(RunnerTimeoutWindowSettings), menuName = "Static Data/RunnerTimeoutWindowSettings", order = 1800)]
    public sealed class RunnerTimeoutWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RunnerTimeoutWindowSettings);
    }
}
