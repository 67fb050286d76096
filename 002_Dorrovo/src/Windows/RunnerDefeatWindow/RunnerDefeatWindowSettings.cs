/*
 * Defines the runner defeat window's settings asset, which can be created from the Static Data
 * menu and is referenced by RunnerDefeatWindow.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.RunnerDefeatWindow
{
    [CreateAssetMenu(fileName = nameof(RunnerDefeatWindowSettings), menuName = "Static Data/RunnerDefeatWindowSettings", order = 1800)]
    public sealed class RunnerDefeatWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RunnerDefeatWindowSettings);
    }
}
