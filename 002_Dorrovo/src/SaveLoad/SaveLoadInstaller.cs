/*
 * Registers the save/load services as single instances in the Zenject container, so GameLoader,
 * GameSaver and SaveProvider share one SaveDeserializer and one slot table.
 */
using Dorrovo.SaveLoad.Core;
using Dorrovo.Utils;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using Zenject;

namespace Dorrovo.SaveLoad
{
    public sealed class SaveLoadInstaller : Installer<SaveLoadInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<SaveDeserializer>().AsSingle();
            Container.Bind<GameLoader>().AsSingle();
            Container.Bind<GameSaver>().AsSingle();
            Container.Bind<SaveProvider>().AsSingle();
            Container.Bind<GameRestarter>().AsSingle();
        }
    }
}
