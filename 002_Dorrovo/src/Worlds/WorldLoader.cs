/*
 * Exposes a static method taking a world and root save data.
 */
using Dorrovo.SaveLoad.Data;

namespace Dorrovo.Worlds
{
    public sealed class WorldLoader
    {
        public static void LoadSaveData(World world, RootSaveDataV1 data)
        {
            
        }
    }
}
