/*
 * Registers the runner's services in the Zenject container, with one shared instance of each per
 * container. The tutorial service is also bound under every interface it implements, so it can be
 * resolved through those interfaces as well as by its own type.
 */
using Dorrovo.Runner.Cheats;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerInstaller : Installer<RunnerInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<RunnerProvider>().AsSingle();
            Container.Bind<RunnerMapLoader>().AsSingle();
            Container.Bind<RunnerTrackGeneratorService>().AsSingle();
            Container.Bind<RunnerPlayerFactory>().AsSingle();
            Container.Bind<RunnerCheatLoader>().AsSingle();
            Container.Bind<RunnerRestartService>().AsSingle();
            Container.Bind<RunnerProgressService>().AsSingle();
            Container.BindInterfacesAndSelfTo<RunnerTutorialService>().AsSingle();
        }
    }
}
