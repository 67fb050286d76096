/*
 * Registers the view loading and pooling services, the fade effect, the window factory and each
 * window presenter as single shared instances. Presenters are bound to their interfaces as well as
 * their own type. For example, the settings and save slot presenters can also be resolved as
 * IPreloadViewAddressProvider.
 */
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Dorrovo.Windows.CreditsWindow;
using Dorrovo.Windows.DialogWindow;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.IntroWindow;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.RaidWindow;
using Dorrovo.Windows.RunnerDefeatWindow;
using Dorrovo.Windows.RunnerPauseWindow;
using Dorrovo.Windows.RunnerTimeoutWindow;
using Dorrovo.Windows.RunnerWindow;
using Dorrovo.Windows.SelectSaveSlotWindow;
using Dorrovo.Windows.SettingsWindow;
using Zenject;

namespace Dorrovo.Windows
{
    public sealed class WindowInstaller : Installer<WindowInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ViewPrefabProvider>().AsSingle();
            Container.Bind<ViewPrefabLoader>().AsSingle();
            Container.Bind<ViewPoolFactory>().AsSingle();
            // The qualified name is needed because ViewFactory alone would refer to the imported
            // namespace rather than the class.
            Container.Bind<IViewFactory>().To<Core.ViewFactory.ViewFactory>().AsSingle();
            Container.Bind<ViewAddress>().AsSingle();

            Container.Bind<Fade>().AsSingle();
            
            Container.Bind<WindowFactory>().AsSingle();

            // BindInterfacesAndSelfTo lets consumers inject either the presenter type or any
            // interface it implements, and all of them get the same instance.
            Container.BindInterfacesAndSelfTo<SettingsWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainMenuWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<SelectSaveSlotWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<IntroWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<RaidWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<RunnerWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<RunnerDefeatWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<RunnerTimeoutWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<RunnerPauseWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<CreditsWindowPresenter>().AsSingle();
            Container.BindInterfacesAndSelfTo<DialogWindowPresenter>().AsSingle();
        }
    }
}
