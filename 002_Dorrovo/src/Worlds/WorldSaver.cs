/*
 * Builds root save data stamped with the application version, save version index 0, the current
 * local time in binary form, and the data's own type name.
 */
using System;
using Dorrovo.SaveLoad.Data;
using UnityEngine;

namespace Dorrovo.Worlds
{
    public sealed class WorldSaver
    {
        public RootSaveDataV1 CreateSaveData(World world)
        {
            var data = new RootSaveDataV1
            {
                ProjectVersion = Application.version,
                SaveVersionIndex = 0,
                LastSaveTime = DateTime.Now.ToBinary()
            };
            data.RootSaveDataVersion = data.GetType().Name;

            return data;
        }
    }
}
