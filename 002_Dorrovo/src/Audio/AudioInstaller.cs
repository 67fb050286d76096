/*
 * Registers the audio settings provider and the audio service as container singletons, the service
 * also under its interfaces.
 */
using Zenject;

namespace Dorrovo.Audio
{
    public sealed class AudioInstaller : Installer<AudioInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<AudioSettingsProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<AudioService>().AsSingle();
        }
    }
}
