/*
 * Restores the persisted account from player prefs into AccountProvider and the audio settings.
 * Load first resets the policy version. It then reads the string stored under AccountSaver's key
 * and parses it with the saver's own serializer, so both sides share one format. Only a successful
 * parse reaches the private overload, which pushes each field through the provider's setters.
 */
using Dorrovo.Audio;
using Dorrovo.LoggerModule;
using Dorrovo.Utils.PlayerPrefs;

namespace Dorrovo.Account
{
    public sealed class AccountLoader
    {
        private readonly IPlayerPrefsService _playerPrefsService;
        private readonly AccountProvider _accountProvider;
        private readonly AccountSaver _accountSaver;
        private readonly AudioSettingsProvider _audioSettingsProvider;

        public AccountLoader(AccountProvider accountProvider, AccountSaver accountSaver,
            IPlayerPrefsService playerPrefsService, AudioSettingsProvider audioSettingsProvider)
        {
            _accountProvider = accountProvider;
            _accountSaver = accountSaver;
            _playerPrefsService = playerPrefsService;
            _audioSettingsProvider = audioSettingsProvider;
        }

        public void Load()
        {
            // Runs before the key check, so a missing or unreadable save still leaves the policy
            // version at INVALID_POLICY_VERSION; other provider values are not reset here.
            _accountProvider.ClearAccount();

            if (!_playerPrefsService.HasKey(AccountSaver.SAVE_KEY))
            {
                return;
            }

            string serialized = _playerPrefsService.GetString(AccountSaver.SAVE_KEY);
            // On failure the error is logged and the provider keeps only the reset done above.
            if (!_accountSaver.SaveSerializer.TryDeserialize(serialized, out AccountSaveDataV1 data, out var exception))
            {
                LogProvider.LogError("Failed to deserialize account save data: '" + exception + "'");
                return;
            }

            Load(data);
        }

        private void Load(AccountSaveDataV1 data)
        {
            // Each setter raises AccountProvider.OnChanged, so if the save observer is already
            // listening, loading marks the account dirty and a save follows on its next interval.
            _accountProvider.SetConfirmedPolicyVersion(data.ConfirmedPolicyVersion);
            _accountProvider.SetAnalyticCollectingConfirm(data.IsAnalyticCollectingConfirmed);
            _accountProvider.SetTotalPlaytimeInSeconds(data.TotalPlaytimeInSeconds);
            _accountProvider.SetSessionIndex(data.OneBasedSessionIndex);
            _accountProvider.SetDialogTextSpeed(data.Dialog.TextSpeed);

            // Backward compat: save prior to Tutorial.V1 won't contain the block.
            // Keep defaults (false) unless explicitly found.
            TutorialSaveDataV1 tutorial = data.Tutorial ?? new TutorialSaveDataV1();
            _accountProvider.SetMovementTutorialCompleted(tutorial.MovementTutorialCompleted);
            _accountProvider.SetJumpTutorialCompleted(tutorial.JumpTutorialCompleted);
            _accountProvider.SetPedestrianTutorialCompleted(tutorial.PedestrianTutorialCompleted);

            _audioSettingsProvider.ApplyLoadedData(data.Audio);
        }
    }
}
