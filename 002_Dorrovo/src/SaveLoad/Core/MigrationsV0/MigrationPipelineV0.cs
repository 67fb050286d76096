/*
 * Brings a V0 save up to V1. Each V0 migration runs on the data in list order, changing it in
 * place, and the converter then builds the V1 root from the result.
 */
using System.Collections.Generic;
using Dorrovo.SaveLoad.Data.Old;

namespace Dorrovo.SaveLoad.Core.MigrationsV0
{
    public sealed class MigrationPipelineV0
    {
        private readonly List<ISaveMigrationV0> _migrations = new();
        private readonly RootSaveDataV0ToV1Converter _converter;

        public MigrationPipelineV0()
        {
            _converter = new RootSaveDataV0ToV1Converter();
        }

        public Data.RootSaveDataV1 ApplyAndConvert(RootSaveDataV0 data)
        {
            foreach (ISaveMigrationV0 migration in _migrations)
            {
                migration.Apply(data);
            }

            return _converter.Convert(data);
        }
    }
}
