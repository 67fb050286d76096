/*
 * Registers the window root provider, window manager and loading screen as single shared instances
 * in the container, with the loading screen resolved through its ILoadingScreen interface.
 */
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.WindowOrder;
using Dorrovo.Windows.LoadingScreen;
using Zenject;

namespace Dorrovo.Windows
{
    public sealed class ProjectWindowInstaller : Installer<ProjectWindowInstaller>
    {
        public override void InstallBindings()
        {

            Container.Bind<WindowRootProvider>().To<WindowRootProvider>().AsSingle();
            Container.Bind<WindowManager>().To<WindowManager>().AsSingle();

            Container.Bind<ILoadingScreen>().To<LoadingScreen.LoadingScreen>().AsSingle();
        }
    }
}
