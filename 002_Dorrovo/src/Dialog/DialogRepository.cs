/*
 * Maps dialog ids to parsed DialogData. Each id is looked up in the DialogCsvDatabase entries, its
 * CSV TextAsset is loaded through AssetProvider, and the text is handed to DialogCsvParser.
 * GetAsync and PreloadAllAsync share one dictionary, so an id already in it is never loaded again.
 * PreloadAllAsync fills that dictionary for every database entry and then runs condition
 * validation over everything cached.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.Dialog.Csv;
using Dorrovo.Dialog.Model;
using Dorrovo.Dialog.Settings;
using Dorrovo.Dialog.Validation;
using Dorrovo.LoggerModule;

namespace Dorrovo.Dialog
{
    /// <summary>
    /// Loads all dialog CSV assets from Addressables via <see cref="AssetProvider"/>,
    /// parses them into <see cref="DialogData"/>, validates all conditions at load time,
    /// and caches the results for the lifetime of the project.
    /// </summary>
    public sealed class DialogRepository
    {
        private readonly AssetProvider _assetProvider;
        private readonly DialogCsvDatabase _csvDatabase;
        private readonly ConditionValidationService _validationService;
        private readonly ICategoryLog _log;
        /// <summary>
        /// Keyed by dialog id. It can hold null for an id whose entry or CSV could not be found,
        /// because GetAsync stores whatever LoadAsync returns.
        /// </summary>
        private readonly Dictionary<string, DialogData> _cache = new();

        public DialogRepository(
            AssetProvider assetProvider,
            DialogCsvDatabase csvDatabase,
            ConditionValidationService validationService,
            ILogProvider logProvider)
        {
            _assetProvider = assetProvider;
            _csvDatabase = csvDatabase;
            _validationService = validationService;
            _log = logProvider.GetLogger("D:\\Projects\\Dorrovo\\src\\Dorrovo\\Assets\\Scripts\\Dialog\\DialogRepository.cs");
        }

        public async UniTask<DialogData> GetAsync(string dialogId)
        {
            // A cache hit returns at once, and that includes a cached null, so an id that failed
            // once is not loaded again on later calls.
            if (_cache.TryGetValue(dialogId, out var cached))
                return cached;

            var dialog = await LoadAsync(dialogId);
            _cache[dialogId] = dialog;
            return dialog;
        }

        /// <summary>
        /// Preloads all dialogs from the database and validates all conditions.
        /// Call once at project startup.
        /// </summary>
        public async UniTask PreloadAllAsync()
        {
            foreach (var entry in _csvDatabase.Dialogs)
            {
                // Entries already loaded by GetAsync are skipped. A second database entry with the
                // same DialogId is skipped too, since the first one already filled the cache.
                if (_cache.ContainsKey(entry.DialogId))
                    continue;

                // Loads run one after another, each awaited before the next entry starts.
                var dialog = await LoadAsync(entry.DialogId);
                _cache[entry.DialogId] = dialog;
            }

            // Runs after the loop so the validator sees every cached dialog together; null entries
            // are passed over by ConditionValidationService.
            ValidateAll();
        }

        private async UniTask<DialogData> LoadAsync(string dialogId)
        {
            var entry = FindEntry(dialogId);
            if (entry == null)
            {
                _log.LogError($"No CSV entry found for dialogId '{dialogId}'.");
                return null;
            }

            var textAsset = await _assetProvider.LoadAsyncAsset<UnityEngine.TextAsset>(entry.CsvAsset);
            // The provider's result reports success through TryGet; when it yields no asset, the
            // id resolves to null just as a missing entry does.
            if (!textAsset.TryGet(out var csvAsset))
            {
                _log.LogError($"Failed to load CSV for dialogId '{dialogId}'.");
                return null;
            }

            return DialogCsvParser.Parse(csvAsset.text, dialogId);
        }

        private void ValidateAll()
        {
            var errors = _validationService.ValidateAll(_cache.Values);
            foreach (var error in errors)
                _log.LogError(error.ToString());
        }

        /// <summary>
        /// Linear scan that returns the first entry whose DialogId is ordinally equal to the id, or
        /// null when none matches.
        /// </summary>
        private AddressableDialogEntry FindEntry(string dialogId)
        {
            foreach (var entry in _csvDatabase.Dialogs)
                if (entry.DialogId == dialogId)
                    return entry;
            return null;
        }
    }
}
