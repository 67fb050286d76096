/*
 * Registers project-wide bindings with Zenject: the inspector-assigned canvas order settings as an
 * instance; one shared asset provider, scene loader and logger; then everything the project window
 * installer adds.
 */
using Dorrovo.Assets;
using Dorrovo.LoggerModule;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows;
using Dorrovo.Windows.Core.WindowOrder;
using Zenject;

namespace Dorrovo.Installers
{
    public sealed class ProjectInstaller : MonoInstaller
    {
        public CanvasOrderSettings CanvasOrderSettings;
        
        public override void InstallBindings()
        {
            Container.BindCheckedInstance(CanvasOrderSettings);
            Container.Bind<AssetProvider>().AsSingle();
            Container.Bind<SceneLoader>().AsSingle();
            Container.Bind<ILogProvider>().To<LogProvider>().AsSingle();
            ProjectWindowInstaller.Install(Container);
        }
    }
}
