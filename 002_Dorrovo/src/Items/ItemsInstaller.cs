/*
 * Binds one shared Inventory instance in the container.
 */
using Zenject;

namespace Dorrovo.Items
{
    public sealed class ItemsInstaller : Installer<ItemsInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<Inventory>().AsSingle();
        }
    }
}
