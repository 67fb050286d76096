/*
 * Writes the current world and dialog state to player prefs, and clears save slots. Save gets the
 * world from WorldProvider and builds a RootSaveDataV1 through WorldSaver plus the dialog-seen
 * state. It serializes that with the SaveSerializerV1 held by SaveDeserializer, stores the string
 * under the slot key, then updates SaveProvider's cached info for that slot. AutoSave picks its
 * slot through SaveProvider, so SaveProvider.LoadSaveInfos must have run first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dorrovo.Dialog.Save;
using Dorrovo.Dialog.Service;
using Dorrovo.GameFlow;
using Dorrovo.LoggerModule;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Worlds;
using UnityEngine;
using Zenject;

namespace Dorrovo.SaveLoad.Core
{
    public sealed class GameSaver
    {
        private readonly IPlayerPrefsService _playerPrefsService;
        private readonly SaveDeserializer _saveDeserializer;
        private readonly SaveProvider _saveProvider;
        private readonly WorldProvider _worldProvider;
        private readonly WorldSaver _worldSaver;
        private readonly DialogSeenService _dialogSeenService;

        private readonly ICategoryLog _log;

        public GameSaver(
            IPlayerPrefsService playerPrefsService,
            ILogProvider logProvider,
            SaveDeserializer saveDeserializer, SaveProvider saveProvider,
            WorldProvider worldProvider, WorldSaver worldSaver, DialogSeenService dialogSeenService)
        {
            _log = logProvider.GetLogger();
            _playerPrefsService = playerPrefsService;
            _saveDeserializer = saveDeserializer;
            _saveProvider = saveProvider;
            _worldProvider = worldProvider;
            _worldSaver = worldSaver;
            _dialogSeenService = dialogSeenService;
        }

        /// <summary>
        /// Deletes all 30 slot keys: indexes 0–4 give "Auto Save 1".."Auto Save 5" and 5–29 give
        /// "Save 1".."Save 25". The in-memory SaveInfos in SaveProvider are left as they were.
        /// </summary>
        public void WipeSaves()
        {
            for (int i = 0; i < SaveProvider.ALL_SAVE_COUNT; i++)
            {
                string saveKey = SaveProvider.GetSaveKey(i);
                DeleteSave(saveKey);
            }
        }

        private void DeleteSave(string saveKey)
        {
            _playerPrefsService.DeleteKey(saveKey);
        }

        /// <summary>
        /// Raised after Save returns, even when Save found no world and stored nothing.
        /// </summary>
        public event Action OnAutoSaved;

        public void AutoSave()
        {
            Save(_saveProvider.GetOldestAutoSaveKey());
            OnAutoSaved?.Invoke();
        }

        public void Save(string saveKey)
        {
            // With no world, nothing is written and the cached slot info stays untouched.
            if (!_worldProvider.TryGetWorld(out World world))
            {
                _log.LogError("Failed to get world for saving");
                return;
            }

            Data.RootSaveDataV1 saveData = CreateSaveData(world);
            
            var rawData = _saveDeserializer.SaveSerializerV1.Serialize(saveData);

            _playerPrefsService.SetString(saveKey, rawData);
            
            // Keeps the in-memory slot table in step with prefs, so the next GetOldestAutoSaveKey
            // sees this save's data without rereading prefs.
            _saveProvider.UpdateSaveInfo(saveKey, saveData);
        }

        public Data.RootSaveDataV1 CreateSaveData(World world)
        {
            Data.RootSaveDataV1 saveData = _worldSaver.CreateSaveData(world);

            // Writes into the Dialog object of the result, so WorldSaver's result must carry a
            // non-null Dialog; RootSaveDataV1 creates one by default.
            _dialogSeenService.WriteTo(saveData.Dialog);

            return saveData;
        }
    }
}
