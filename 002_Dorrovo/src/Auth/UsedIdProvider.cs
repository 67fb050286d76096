/*
 * Provides a user id kept across sessions in player prefs: Load returns the stored id when the key
 * exists, otherwise builds and saves a new one, so UserId stays null until Load runs.
 */
using UnityEngine;
using Dorrovo.Utils.PlayerPrefs;

namespace Dorrovo.Auth
{
    public sealed class UsedIdProvider
    {
        private const string PREFS_KEY = "UserId";
        
        private readonly IPlayerPrefsService _playerPrefsService;
        private readonly IDeviceIdGenerator _deviceIdGenerator;

        public string UserId { get; private set; }

        public UsedIdProvider(
            IPlayerPrefsService playerPrefsService, 
            IDeviceIdGenerator deviceIdGenerator)
        {
            _playerPrefsService = playerPrefsService;
            _deviceIdGenerator = deviceIdGenerator;
        }

        public void Load()
        {
            if (_playerPrefsService.HasKey(PREFS_KEY) == true)
            {
                UserId = _playerPrefsService.GetString(PREFS_KEY, "");
            }
            else
            {
                // Example: on Android the id becomes "android-" followed by the 32 hex characters
                // of a fresh GUID; the editor check runs first, so any platform in the editor
                // yields "editor-".
                var prefix = GetPlatformPrefix();
                var data = $"{prefix}";
                
                data += _deviceIdGenerator.GetRandomGuid();
                
                UserId = data;
                // Saving right away makes the next Load return this same id.
                _playerPrefsService.SetString(PREFS_KEY, data);
            }
        }

        private static string GetPlatformPrefix()
        {
            if (Application.isEditor)
            {
                return "editor-";
            }

            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                    return "windows-";
                case RuntimePlatform.Android:
                    return "android-";
                case RuntimePlatform.WebGLPlayer:
                    return "webgl-";
                default:
                    return "unknown-";
            }
        }
    }
}
