/*
 * Serializable snapshot of the account, written by AccountSaver and read by AccountLoader; nested
 * blocks start non-null, and the loader still tolerates a null Tutorial block.
 */
namespace Dorrovo.Account
{
    [System.Serializable]
    public sealed class AccountSaveDataV1
    {
        public int ConfirmedPolicyVersion;
        public bool IsAnalyticCollectingConfirmed;
        public int OneBasedSessionIndex;
        public float TotalPlaytimeInSeconds;
        public DialogSettingsSaveDataV1 Dialog = new DialogSettingsSaveDataV1();
        public AudioSaveDataV1 Audio = new AudioSaveDataV1();
        public TutorialSaveDataV1 Tutorial = new TutorialSaveDataV1();
    }
}
