/*
 * An asset holding the normal and selected background colours for the save slot window's buttons,
 * which default to white and yellow.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.SelectSaveSlotWindow
{
    [CreateAssetMenu(
        fileName = CLASS_NAME,
        menuName = "Static Data/" + CLASS_NAME,
        order = 1900
    )]
    public sealed class SelectSaveSlotWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(SelectSaveSlotWindowSettings);

        public Color NormalColor = Color.white;
        public Color SelectedColor = Color.yellow;
    }
}
