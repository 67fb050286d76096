using Zenject;

namespace Dorrovo.Utils.PlayerPrefs
{
    /// <summary>
    /// Binds PrefsSetupService and the IPlayerPrefsService implementation as singletons, so every
    /// consumer shares the one prefix set by PrefsSetupService.Setup.
    /// </summary>
    public sealed class PlayerPrefsInstaller : Installer<PlayerPrefsInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<PrefsSetupService>().AsSingle();

            Container.Bind<IPlayerPrefsService>().To<DefaultPlayerPrefsService>().AsSingle();
        }
    }
}
