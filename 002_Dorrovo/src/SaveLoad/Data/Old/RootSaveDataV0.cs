using System;
using Dorrovo.Currency.Save;
using Dorrovo.Currency.Save.Old;
using Dorrovo.Dialog.Save;
using Dorrovo.Inventory.Save;
using Dorrovo.Quest.Save;
using Dorrovo.Shopping.Save;
using Dorrovo.SaveLoad.Core;
using Dorrovo.TowerData;
using Dorrovo.Upgrades.Save;
using Dorrovo.Utils.CreatureComponents;
using Dorrovo.Utils.Timer.Save;
using Dorrovo.Utils.Timer.Save.Old;
using Dorrovo.Windows.Tutorial;
using Sirenix.OdinInspector;

namespace Dorrovo.SaveLoad.Data.Old
{
    /// <summary>
    /// Previous save format. It is turned into V1 only by MigrationPipelineV0.
    /// </summary>
    [Serializable]
    public sealed class RootSaveDataV0 : VersionSaveData
    {
        /// <summary>
        /// Carried over unchanged by the V0 to V1 converter.
        /// </summary>
        public long LastSaveTime;
    }
}
