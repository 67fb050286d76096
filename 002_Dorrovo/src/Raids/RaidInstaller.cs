/*
 * Registers the raid services with the Zenject container. Each one is bound AsSingle, so every
 * consumer resolved from this container shares one instance. That sharing lets state such as the
 * current raid, the selected interactable or the teleport points be set in one place and read in
 * another.
 */
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using Dorrovo.Raids.Interactables;
using Zenject;

namespace Dorrovo.Raids
{
    public sealed class RaidInstaller : Installer<RaidInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<RaidProvider>().AsSingle();
            Container.Bind<RaidMapLoader>().AsSingle();

            Container.Bind<HeroFactory>().AsSingle();

            Container.Bind<RadioFactory>().AsSingle();
            Container.Bind<TeleportPointFactory>().AsSingle();
            Container.Bind<AutoTeleportService>().AsSingle();
            Container.Bind<InteractionService>().AsSingle();

            Container.Bind<DestructionService>().AsSingle();
            Container.Bind<DestructibleObjectFactory>().AsSingle();
        }
    }
}
