/*
 * Saved music and sfx volumes, both defaulting to full volume 1.
 */
namespace Dorrovo.Account
{
    [System.Serializable]
    public sealed class AudioSaveDataV1
    {
        public float MusicVolume = 1f;
        public float SfxVolume = 1f;
    }
}
