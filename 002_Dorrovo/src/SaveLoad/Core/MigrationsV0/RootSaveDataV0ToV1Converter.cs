/*
 * Builds a new V1 root from a V0 root. It copies the save time, project version and save version
 * index, and stamps the version string as "RootSaveDataV1". TotalPlayTimeSeconds stays 0 and
 * Dialog keeps its empty default.
 */
using Dorrovo.Dialog.Save;
using Dorrovo.SaveLoad.Data;
using Dorrovo.SaveLoad.Data.Old;

namespace Dorrovo.SaveLoad.Core.MigrationsV0
{
    public sealed class RootSaveDataV0ToV1Converter
    {
        public RootSaveDataV1 Convert(RootSaveDataV0 data)
        {
            return new RootSaveDataV1
            {
                RootSaveDataVersion = nameof(RootSaveDataV1),
                LastSaveTime = data.LastSaveTime,
                
                ProjectVersion = data.ProjectVersion,
                SaveVersionIndex = data.SaveVersionIndex
            };
        }
    }
}
