/*
 * Asset of dialog typing settings: per-type character delays, a default character delay, the
 * typing sound and the cursor blink interval. The [Min] attributes keep both timing fields from
 * going below zero in the Inspector.
 */
using Dorrovo.Audio;
using Dorrovo.Dialogue;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Windows.DialogWindow
{
    [CreateAssetMenu(
        fileName = nameof(DialogWindowSettings),
        menuName = "Static Data/" + nameof(DialogWindowSettings),
        order = 400)]
    public sealed class DialogWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(DialogWindowSettings);

        public CharTypeDelay[] CustomCharDelays;
        [Min(0f)]
        public float DefaultCharDelay = 0.05f;
        public SfxId TypeSound = SfxId.Cursor;
        [Min(0f)]
        public float CursorBlinkInterval = 0.5f;
    }
}
