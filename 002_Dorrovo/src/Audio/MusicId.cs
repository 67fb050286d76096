/*
 * Music track keys for SoundDatabase lookups; None is 0.
 */
namespace Dorrovo.Audio
{
    public enum MusicId
    {
        None = 0,
        MainMenu = 1,
        Intro = 2,
    }
}
