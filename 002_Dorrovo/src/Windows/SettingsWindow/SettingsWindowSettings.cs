/*
 * An asset with the text speed step and bounds; with the defaults, speed moves in steps of 0.05
 * between 0.05 and 1, shown as 5% to 100%.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.SettingsWindow
{
    [CreateAssetMenu(
        fileName = CLASS_NAME,
        menuName = "Static Data/" + CLASS_NAME,
        order = 1900
    )]
    public sealed class SettingsWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(SettingsWindowSettings);

        public float TextSpeedStep = 0.05f;
        public float TextSpeedMin = 0.05f;
        public float TextSpeedMax = 1f;
    }
}
