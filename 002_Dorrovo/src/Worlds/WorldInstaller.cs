using Zenject;

namespace Dorrovo.Worlds
{
    public sealed class WorldInstaller : Installer<WorldInstaller>
    {
        public override void InstallBindings()
        {
            // Each service is bound AsSingle, so every consumer in this container shares one
            // provider, loader, factory and saver.
            Container.Bind<WorldProvider>().AsSingle();
            Container.Bind<WorldLoader>().AsSingle();
            Container.Bind<WorldFactory>().AsSingle();
            Container.Bind<WorldSaver>().AsSingle();
        }
    }
}
