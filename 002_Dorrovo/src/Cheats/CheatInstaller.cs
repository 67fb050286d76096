/*
 * Registers the cheat provider under its interface and the cheat loader with the Zenject
 * container, each as one shared instance.
 */
using Zenject;
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats
{
    public sealed class CheatInstaller : Installer<CheatInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ICheatProvider>().To<CheatProvider>().AsSingle();
            Container.Bind<CheatLoader>().AsSingle();
        }
    }
}
