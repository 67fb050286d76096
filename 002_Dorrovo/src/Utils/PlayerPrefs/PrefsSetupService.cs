/*
 * Copies ProjectPrefix from the settings into the shared prefs service; Setup must run before save
 * keys are read or written, or they use the empty prefix.
 */
namespace Dorrovo.Utils.PlayerPrefs
{
    public sealed class PrefsSetupService
    {
        private readonly IPlayerPrefsService _playerPrefsService;
        private readonly PrefsSettings _prefsSettings;

        public PrefsSetupService(IPlayerPrefsService playerPrefsService, PrefsSettings prefsSettings)
        {
            _playerPrefsService = playerPrefsService;
            _prefsSettings = prefsSettings;
        }

        public void Setup()
        {
            _playerPrefsService.SetupPrefix(_prefsSettings.ProjectPrefix);
        }
    }
}
