/*
 * An editor asset with the intro phrases in display order and the label color that IntroWindow
 * applies in Setup. CreateAssetMenu adds it to the Static Data create menu at order 900.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.IntroWindow
{
    [CreateAssetMenu(
        fileName = nameof(IntroWindowSettings), 
        menuName = "Static Data/" + nameof(IntroWindowSettings), 
        order = 900)]
    public sealed class IntroWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(IntroWindowSettings);

        /// <summary>
        /// Shown in array order. It must not be empty, because IntroWindowModel reads entry 0 in
        /// Setup.
        /// </summary>
        public string[] Phrases;
        public Color TextColor = Color.white;
    }
}
