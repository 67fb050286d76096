/*
 * Writes the account to player prefs. Save builds a fresh AccountSaveDataV1 from AccountProvider
 * and the audio settings, serializes it and stores the string under SAVE_KEY, replacing any
 * earlier save. AccountLoader reads the same key with the same SaveSerializer instance, so
 * changing either one changes what can be loaded.
 */
using Dorrovo.Audio;
using Dorrovo.Utils;
using Dorrovo.Utils.PlayerPrefs;

namespace Dorrovo.Account
{
    public sealed class AccountSaver
    {
        public const string SAVE_KEY = "AccountData";

        /// <summary>
        /// Public because AccountLoader deserializes with it; the format written here must stay
        /// readable by that path.
        /// </summary>
        public readonly Serializer<AccountSaveDataV1> SaveSerializer = new Serializer<AccountSaveDataV1>();

        private readonly AccountProvider _accountProvider;
        private readonly AudioSettingsProvider _audioSettingsProvider;
        private readonly IPlayerPrefsService _playerPrefsService;

        public AccountSaver(AccountProvider accountProvider, AudioSettingsProvider audioSettingsProvider, IPlayerPrefsService playerPrefsService)
        {
            _accountProvider = accountProvider;
            _audioSettingsProvider = audioSettingsProvider;
            _playerPrefsService = playerPrefsService;
        }

        public void Save()
        {
            var data = CreateSaveData();
            string serialized = SaveSerializer.Serialize(data);
            _playerPrefsService.SetString(SAVE_KEY, serialized);
        }

        /// <summary>
        /// Removes only the stored string; the provider keeps its values, so a later Save, such as
        /// one from the observer, writes them back.
        /// </summary>
        public void WipeAccountData()
        {
            _playerPrefsService.DeleteKey(SAVE_KEY);
        }

        private AccountSaveDataV1 CreateSaveData()
        {
            // Dialog and Tutorial blocks are rebuilt from the provider on each call, so the
            // tutorial block is never null in a new save.
            var data = new AccountSaveDataV1
            {
                ConfirmedPolicyVersion = _accountProvider.ConfirmedPolicyVersion,
                IsAnalyticCollectingConfirmed = _accountProvider.IsAnalyticCollectingConfirmed,
                OneBasedSessionIndex = _accountProvider.OneBasedSessionIndex,
                TotalPlaytimeInSeconds = _accountProvider.TotalPlaytimeInSeconds,
                Dialog = new DialogSettingsSaveDataV1
                {
                    TextSpeed = _accountProvider.DialogTextSpeed
                },
                Audio = _audioSettingsProvider.CreateSaveData(),
                Tutorial = new TutorialSaveDataV1
                {
                    MovementTutorialCompleted = _accountProvider.IsMovementTutorialCompleted,
                    JumpTutorialCompleted = _accountProvider.IsJumpTutorialCompleted,
                    PedestrianTutorialCompleted = _accountProvider.IsPedestrianTutorialCompleted
                }
            };
            return data;
        }
    }
}
