/*
 * Defines the raid window's settings asset, which can be created from the Static Data menu and is
 * referenced by RaidWindow.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.RaidWindow
{
    [CreateAssetMenu(fileName = nameof(RaidWindowSettings), menuName = "Static Data/RaidWindowSettings", order = 1800)]
    public sealed class RaidWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RaidWindowSettings);
    }
}
