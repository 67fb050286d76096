/*
 * Backs the settings window. Volumes are read from and written to the audio settings provider.
 * Text speed is stepped up or down within limits from the window's settings asset and stored on
 * the account. Setup must run before the text speed buttons or Back are used, as both reach the
 * window.
 */
using Dorrovo.Account;
using Dorrovo.Audio;
using UnityEngine;

namespace Dorrovo.Windows.SettingsWindow
{
    public sealed class SettingsWindowModel
    {
        private readonly AudioSettingsProvider _audioSettingsProvider;
        private readonly AudioService _audioService;
        private readonly AccountProvider _accountProvider;
        
        private SettingsWindow _window;
        /// <summary>
        /// The limits come from the window's asset, so this fails if Setup has not supplied a
        /// window.
        /// </summary>
        private SettingsWindowSettings Settings => _window.Settings;

        public SettingsWindowModel(
            AudioSettingsProvider audioSettingsProvider,
            AudioService audioService,
            AccountProvider accountProvider)
        {
            _audioSettingsProvider = audioSettingsProvider;
            _audioService = audioService;
            _accountProvider = accountProvider;
        }

        public void Setup(SettingsWindow window)
        {
            _window = window;
        }

        public float MusicVolume => _audioSettingsProvider.Settings.MusicVolume;

        public float SfxVolume => _audioSettingsProvider.Settings.SfxVolume;

        public void OnMusicVolumeChanged(float volume)
        {
            _audioSettingsProvider.SetMusicVolume(volume);
        }

        public void OnSfxVolumeChanged(float volume)
        {
            _audioSettingsProvider.SetSfxVolume(volume);
        }

        public string GetTextSpeedText()
        {
            // Speed is a fraction shown as a rounded percentage: 0.35 becomes 35%.
            var speedPercent = Mathf.RoundToInt(_accountProvider.DialogTextSpeed * 100f);
            return $"Text Speed: {speedPercent}%";
        }

        public void OnTextSpeedDecrease()
        {
            // Clamped to the asset's range: with the default step and minimum of 0.05, a speed of
            // 0.08 goes to 0.05, not 0.03.
            var newSpeed = Mathf.Clamp(
                _accountProvider.DialogTextSpeed - Settings.TextSpeedStep,
                Settings.TextSpeedMin,
                Settings.TextSpeedMax
            );
            
            _accountProvider.SetDialogTextSpeed(newSpeed);
            // The cursor sound plays even when the clamp leaves the speed unchanged.
            _audioService.PlayUi(SfxId.Cursor);
        }

        public void OnTextSpeedIncrease()
        {
            var newSpeed = Mathf.Clamp(
                _accountProvider.DialogTextSpeed + Settings.TextSpeedStep,
                Settings.TextSpeedMin,
                Settings.TextSpeedMax
            );
            
            _accountProvider.SetDialogTextSpeed(newSpeed);
            _audioService.PlayUi(SfxId.Cursor);
        }

        public void OnBackClick()
        {
            _audioService.PlayUi(SfxId.Decline);
            _window.StartClosing();
        }
    }
}
