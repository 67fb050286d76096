/*
 * Header fields shared by the save formats, parsed on their own first so RootSaveDataVersion can
 * pick the right deserializer.
 */
using System;

namespace Dorrovo.SaveLoad.Core
{
    [Serializable]
    public class VersionSaveData
    {
        public string RootSaveDataVersion;
        public string ProjectVersion;
        public int SaveVersionIndex;
        
        public const int MINIMAL_SAVE_VERSION_INDEX = 0;
        public const int CURRENT_SAVE_VERSION_INDEX = 0;
    }
}
