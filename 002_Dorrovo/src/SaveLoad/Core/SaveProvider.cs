/*
 * Keeps an in-memory table of all 30 save slots. Indexes 0–4 are auto-saves, keyed "Auto Save
 * 1".."Auto Save 5"; the rest are manual slots, keyed "Save 1".."Save 25". LoadSaveInfos must run
 * before any other instance method, because _saveInfos is null until then, and it reads every slot
 * through GameLoader. GameSaver calls UpdateSaveInfo after each write, and calls
 * GetOldestAutoSaveKey to choose where an auto-save goes.
 */
using System;
using System.Collections.Generic;
using Dorrovo.LoggerModule;
using Dorrovo.SaveLoad.Data;

namespace Dorrovo.SaveLoad.Core
{
    public sealed class SaveProvider
    {
        private readonly GameLoader _gameLoader;
        
        private const int AUTO_SAVE_COUNT = 5;
        public const int ALL_SAVE_COUNT = 30;
        public const int MANUAL_SAVE_SLOT_COUNT = 3;

        private SaveInfo[] _saveInfos;
        public IReadOnlyList<SaveInfo> SaveInfos => _saveInfos;

        public SaveProvider(GameLoader gameLoader)
        {
            _gameLoader = gameLoader;
        }

        public void LoadSaveInfos()
        {
            _saveInfos = new SaveInfo[ALL_SAVE_COUNT];

            for (int i = 0; i < ALL_SAVE_COUNT; i++)
            {
                string saveKey = GetSaveKey(i);

                bool isAutoSave = i < AUTO_SAVE_COUNT;
                
                var saveInfo = new SaveInfo(saveKey, isAutoSave);
                _saveInfos[i] = saveInfo;

                // Missing or unreadable slots keep null data and count as empty from then on.
                if(_gameLoader.TryGetSaveData(saveKey, out RootSaveDataV1 saveData))
                {
                    saveInfo.SetSaveData(saveData);
                }
            }
        }
        
        /// <summary>
        /// A key not in the table is ignored without a log.
        /// </summary>
        public void UpdateSaveInfo(string saveKey, RootSaveDataV1 saveData)
        {
            foreach (var saveInfo in _saveInfos)
            {
                if (saveInfo.SaveKey == saveKey)
                {
                    saveInfo.SetSaveData(saveData);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first empty auto-save slot in index order; otherwise it returns the slot
        /// with the earliest LastSaveTime. The comparison is strict, so ties keep the lower index.
        /// Example: times T3, T1, T2, T1, T5 with T1 earliest pick index 1, which is "Auto Save 2".
        /// </summary>
        public string GetOldestAutoSaveKey()
        {
            SaveInfo oldestSave = null;
            DateTime oldestTimestamp = DateTime.MaxValue;

            for (int i = 0; i < AUTO_SAVE_COUNT; i++)
            {
                SaveInfo saveInfo = _saveInfos[i];
                
                if (!saveInfo.TryGetSaveData(out RootSaveDataV1 saveData))
                {
                    return saveInfo.SaveKey;
                }
                
                // LastSaveTime holds a DateTime.ToBinary value, decoded here for comparison.
                var saveTimestamp = DateTime.FromBinary(saveData.LastSaveTime);
                if (saveTimestamp < oldestTimestamp)
                {
                    oldestTimestamp = saveTimestamp;
                    oldestSave = saveInfo;
                }
            }

            return oldestSave.SaveKey;
        }

        /// <summary>
        /// slotIndex 0 maps to array index 5, key "Save 1". The index is not range-checked against
        /// any count here.
        /// </summary>
        public SaveInfo GetManualSaveSlotInfo(int slotIndex)
        {
            return _saveInfos[AUTO_SAVE_COUNT + slotIndex];
        }

        /// <summary>
        /// Examples: i=2 gives "Auto Save 3", i=5 gives "Save 1", i=29 gives "Save 25".
        /// </summary>
        public static string GetSaveKey(int i)
        {
            if(i >= AUTO_SAVE_COUNT)
            {
                return $"Save {i + 1 - AUTO_SAVE_COUNT}";
            }
            
            return $"Auto Save {i + 1}";
        }
    }
}
