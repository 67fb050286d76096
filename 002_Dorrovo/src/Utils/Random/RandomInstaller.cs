/*
 * Binds IRandom to Random as one shared instance.
 */
using Zenject;

namespace Dorrovo.Utils.Random
{
    public sealed class RandomInstaller : Installer<RandomInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<IRandom>().To<Random>().AsSingle();
        }
    }
}
