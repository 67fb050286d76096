/*
 * An editor-created asset holding the typewriter's typing sound, its default per-character delay,
 * per-character overrides, and its cursor blink interval. Playback speed is not part of this
 * asset.
 */
using Dorrovo.Audio;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Dialogue
{
    [CreateAssetMenu(fileName = "TypewriterSettings", menuName = "Static Data/TypewriterSettings", order = 2000)]
    public sealed class TypewriterSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(TypewriterSettings);

        public SfxId TypeSound = SfxId.Cursor;
        public float DefaultCharDelay = 0.07f;
        public CharTypeDelay[] CustomCharDelays;
        public float CursorBlinkInterval = 0.5f;
    }
}
