/*
 * Sound effect keys for SoundDatabase lookups. Values are explicit; Unity serializes enum fields
 * as integers, so renumbering would remap existing sound entries.
 */
namespace Dorrovo.Audio
{
    public enum SfxId
    {
        None = 0,
        Bleeding = 1,
        Confirm = 2,
        Cursor = 3,
        Decline = 4,
        EnemyAlarm = 5,
        EnemySeek = 6,
        Error = 7,
        Jam = 8,
        NoAmmo = 9,
        OpenContainer = 10,
        OpenDoor = 11,
        PlayerHit = 12,
        RaidStart = 13,
        Reload = 14,
        SuccessfulExtraction = 15,
        TakeItem = 16,
        SwitchRadio = 17,
        Hurt1 = 18,
        Hurt2 = 19,
        Hurt3 = 20,
    }
}
