/*
 * Registers the user id provider and binds the device id generator interface to its random-GUID
 * implementation, both as singletons.
 */
using Zenject;

namespace Dorrovo.Auth
{
    public sealed class AuthInstaller : Installer<AuthInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<UsedIdProvider>().AsSingle();
            Container.Bind<IDeviceIdGenerator>().To<DeviceIdGenerator>().AsSingle();
        }
    }
}
