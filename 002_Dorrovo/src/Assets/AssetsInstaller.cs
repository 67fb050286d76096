/*
 * Zenject installer whose InstallBindings registers no bindings.
 */
using Zenject;

namespace Dorrovo.Assets
{
    public sealed class AssetsInstaller : Installer<AssetsInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
