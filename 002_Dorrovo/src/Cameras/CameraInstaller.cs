/*
 * Registers the camera provider as a container singleton.
 */
using Zenject;

namespace Dorrovo.Cameras
{
    public sealed class CameraInstaller : Installer<CameraInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<CameraProvider>().AsSingle();
        }
    }
}
