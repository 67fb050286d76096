/*
 * Editor asset that stores the player-prefs key prefix, which defaults to the name of the assembly
 * holding this class. It also holds editor helpers that write raw save text and wipe game or
 * account saves. SaveRawDataToPrefs builds its own prefs service with this prefix, so the text
 * lands under the same prefixed key the runtime uses after Setup. The wipe helpers resolve their
 * services from the editor context and log an error when resolution fails.
 */
using Dorrovo.Account;
using Dorrovo.LoggerModule;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using Dorrovo.Utils.Zenject;
using UnityEngine;

namespace Dorrovo.Utils.PlayerPrefs
{
    [CreateAssetMenu(fileName = "PrefsSettings", menuName = "Static Data/PrefsSettings", order = 1600)]
    public sealed class PrefsSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(PrefsSettings);

        public string ProjectPrefix = typeof(PrefsSettings).Assembly.GetName().Name;

        private void SaveRawDataToPrefs(string saveKey, string text)
        {
            DefaultPlayerPrefsService prefsService = new();
            prefsService.SetupPrefix(ProjectPrefix);
            prefsService.SetString(saveKey, text);
        }

        /// <summary>
        /// Deletion runs through the resolved GameSaver's prefs service, so it hits keys under
        /// whatever prefix that instance currently has.
        /// </summary>
        private void WipeAllSaves()
        {
            if (EditorContextResolver.TryResolve(out GameSaver gameSaver))
            {
                gameSaver.WipeSaves();
            }
            else
            {
                LogProvider.LogError("Failed to resolve GameSaver for wiping saves");
            }
        }

        private void WipeAccountData()
        {
            if (EditorContextResolver.TryResolve(out AccountSaver accountSaver))
            {
                accountSaver.WipeAccountData();
            }
            else
            {
                LogProvider.LogError("Failed to resolve AccountSaver for wiping account data");
            }
        }
    }
}
