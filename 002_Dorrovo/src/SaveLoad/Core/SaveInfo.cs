/*
 * Holds one slot's key, whether it is an auto-save slot, and the last known save data; null data
 * marks an empty slot, and TryGetSaveData returns false for it.
 */
using Dorrovo.SaveLoad.Data;

namespace Dorrovo.SaveLoad.Core
{
    public sealed class SaveInfo
    {
        public string SaveKey { get; }
        public bool IsAutoSave { get; }
        private RootSaveDataV1 _saveData;

        public SaveInfo(string saveKey, bool isAutoSave)
        {
            SaveKey = saveKey;
            IsAutoSave = isAutoSave;
        }

        public void SetSaveData(RootSaveDataV1 saveData)
        {
            _saveData = saveData;
        }

        public bool TryGetSaveData(out RootSaveDataV1 saveData)
        {
            saveData = _saveData;
            return _saveData != null;
        }
    }
}
