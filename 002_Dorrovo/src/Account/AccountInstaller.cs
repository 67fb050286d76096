/*
 * Registers the account services as Zenject singletons; the save observer is also bound by its
 * interfaces, so the container drives its LateTick each frame.
 */
namespace Dorrovo.Account
{
    using Zenject;

    public sealed class AccountInstaller : Installer<AccountInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<AccountSaveObserver>().AsSingle();
            Container.Bind<AccountSaver>().AsSingle();
            Container.Bind<AccountLoader>().AsSingle();
            Container.Bind<AccountProvider>().AsSingle();
            Container.Bind<PlayTimeTracker>().AsSingle();
        }
    }
}
