/*
 * Defines a settings asset for the main menu window that can be created from the Static Data menu
 * and derives from AutoSaveScriptableObject.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.MainMenuWindow
{
    [CreateAssetMenu(fileName = nameof(MainMenuWindowSettings), menuName = "Static Data/MainMenuWindowSettings", order = 1300)]
    public sealed class MainMenuWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(MainMenuWindowSettings);
    }
}
