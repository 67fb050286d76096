/*
 * An empty settings asset for the example window, reached through ExampleWindowModel.Settings.
 * CreateAssetMenu adds it to the editor's Static Data create menu at order 500.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.ExampleWindow
{
    [CreateAssetMenu(
        fileName = nameof(ExampleWindowSettings), 
        menuName = "Static Data/" + nameof(ExampleWindowSettings), 
        order = 500)]
    public sealed class ExampleWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(ExampleWindowSettings);
    }
}
