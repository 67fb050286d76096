/*
 * Serializable music and SFX volumes, read through getters that clamp to zero–one, so out-of-range
 * stored values still yield valid volumes.
 */
using System;
using UnityEngine;

namespace Dorrovo.Audio
{
    [Serializable]
    public sealed class AudioSettingsData
    {
        public float MusicVolume = 1f;
        public float SfxVolume   = 1f;

        public float GetMusicVolume() => Mathf.Clamp01(MusicVolume);
        public float GetSfxVolume()   => Mathf.Clamp01(SfxVolume);
    }
}
