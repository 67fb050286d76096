/*
 * Asset holding the credits auto-scroll speed, in rect units per second (100 by default), which
 * CreditsWindowModel divides by the scroll range.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.CreditsWindow
{
    [CreateAssetMenu(
        fileName = nameof(CreditsWindowSettings),
        menuName = "Static Data/" + nameof(CreditsWindowSettings),
        order = 300)]
    public sealed class CreditsWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(CreditsWindowSettings);

        public float AutoScrollSpeed = 100f;
    }
}
