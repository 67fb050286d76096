/*
 * Starts the game once the project-level dependencies are injected. On Awake it runs one async
 * chain that loads the window root assets, then the loading screen assets, then the main scene,
 * awaiting each step before the next begins.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.Windows.Core.WindowOrder;
using Dorrovo.Windows.LoadingScreen;
using UnityEngine;
using Zenject;

namespace Dorrovo.Installers
{
    public sealed class ProjectBootstrapper : MonoBehaviour
    {
        private WindowRootProvider _windowRootProvider;
        private SceneLoader _sceneLoader;
        private ILoadingScreen _loadingScreen;

        [Inject]
        public void Construct(
            WindowRootProvider windowRootProvider,
            SceneLoader sceneLoader,
            ILoadingScreen loadingScreen)
        {
            _windowRootProvider = windowRootProvider;
            _sceneLoader = sceneLoader;
            _loadingScreen = loadingScreen;
        }

        private void Awake()
        {
            // Forget starts the chain without awaiting it, because Awake returns void.
            LoadGame().Forget();
        }

        private async UniTaskVoid LoadGame()
        {
            await _windowRootProvider.LoadAssets();
            await _loadingScreen.LoadAssets();
            await _sceneLoader.LoadMainSceneAsync();
        }
    }
}
