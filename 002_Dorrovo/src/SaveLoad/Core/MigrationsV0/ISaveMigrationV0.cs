/*
 * One internal migration step applied to a RootSaveDataV0 instance.
 */
using Dorrovo.SaveLoad.Data.Old;

namespace Dorrovo.SaveLoad.Core.MigrationsV0
{
    internal interface ISaveMigrationV0
    {
        void Apply(RootSaveDataV0 data);
    }
}
