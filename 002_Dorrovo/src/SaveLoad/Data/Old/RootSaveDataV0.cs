/*
 * Legacy save root: the version header plus a binary save time, read by SaveDeserializer only to
 * migrate into V1.
 */
using System;
using Dorrovo.Dialog.Save;
using Dorrovo.SaveLoad.Core;
using Sirenix.OdinInspector;

namespace Dorrovo.SaveLoad.Data.Old
{
    [Serializable]
    public sealed class RootSaveDataV0 : VersionSaveData
    {
        public long LastSaveTime;
    }
}
