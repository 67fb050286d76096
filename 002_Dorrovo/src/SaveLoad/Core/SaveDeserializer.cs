/*
 * Turns a raw save string into RootSaveDataV1 in two passes. First it parses the string only as
 * VersionSaveData to read RootSaveDataVersion, then it parses the same string again with the
 * serializer for that version. V1 data is returned as parsed; V0 data goes through
 * MigrationPipelineV0 to become V1. Each failure logs and returns false with null data.
 */
using Dorrovo.Dialog.Save;
using Dorrovo.LoggerModule;
using Dorrovo.SaveLoad.Core.MigrationsV0;
using Dorrovo.SaveLoad.Data.Old;
using Dorrovo.Utils;
using Dorrovo.Utils.Random;
using UnityEngine;

namespace Dorrovo.SaveLoad.Core
{
    public sealed class SaveDeserializer
    {
        private readonly Serializer<VersionSaveData> _versionSerializer = new Serializer<VersionSaveData>();

        /// <summary>
        /// Public so GameSaver writes with the same serializer type that reads V1 saves back here.
        /// </summary>
        public readonly Serializer<Data.RootSaveDataV1> SaveSerializerV1 = new Serializer<Data.RootSaveDataV1>();
        private readonly Serializer<RootSaveDataV0> _saveSerializerV0 = new Serializer<RootSaveDataV0>();
        private readonly MigrationPipelineV0 _migrationPipelineV0 = new MigrationPipelineV0();

        private readonly IRandom _random;

        public bool TryDeserializeData(string rawData, out Data.RootSaveDataV1 data)
        {
            data = null;
            
            // This works for either format because both roots derive from VersionSaveData, so the
            // header fields parse out of a V0 or a V1 string alike.
            if (!_versionSerializer.TryDeserialize(rawData, out var rootVersionSaveData, out string error))
            {
                LogProvider.LogError($"Failed to deserialize version data: '{error}'");
                return false;
            }
            
            if (!TryGetSaveData(rootVersionSaveData, rawData, out data))
            {
                return false;
            }

            return true;
        }

        private bool TryGetSaveData(VersionSaveData versionSaveData, string rawData, out Data.RootSaveDataV1 data)
        {
            // The version string is a class name via nameof, for example "RootSaveDataV1", which
            // is also what the V0 converter writes.
            string saveVersion = versionSaveData.RootSaveDataVersion;
            data = null;
            
            switch (saveVersion)
            {
                case nameof(Data.RootSaveDataV1):
                {
                    if (!SaveSerializerV1.TryDeserialize(rawData, out data, out string error))
                    {
                        LogProvider.LogError($"Failed to deserialize '{saveVersion}': '{error}'");
                        return false;
                    }
					
                    break;
                }
                case nameof(RootSaveDataV0):
                {
                    if (!_saveSerializerV0.TryDeserialize(rawData, out RootSaveDataV0 dataV0, out string error))
                    {
                        LogProvider.LogError($"Failed to deserialize '{saveVersion}': '{error}'");
                        return false;
                    }

                    // The migrated data is returned but not written back to prefs here; it reaches
                    // prefs in V1 form when that key is next saved.
                    data = _migrationPipelineV0.ApplyAndConvert(dataV0);
                    break;
                }
                // Saves with any other version string are rejected here.
                default:
                {
                    LogProvider.LogError($"Unknown version: '{saveVersion}'");
                    return false;
                }
            }

            return true;
        }
    }
}
