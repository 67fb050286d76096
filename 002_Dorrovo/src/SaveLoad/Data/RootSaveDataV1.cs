using System;
using Dorrovo.Dialog.Save;
using Dorrovo.SaveLoad.Core;
using Sirenix.OdinInspector;

namespace Dorrovo.SaveLoad.Data
{
    /// <summary>
    /// Current save root: version header, binary save time, play time in seconds and dialog state;
    /// Dialog starts non-null so savers can write into it.
    /// </summary>
    [Serializable]
    public sealed class RootSaveDataV1 : VersionSaveData
    {
        public long LastSaveTime;
        public long TotalPlayTimeSeconds;

        public DialogSaveData Dialog = new();
    }
}
