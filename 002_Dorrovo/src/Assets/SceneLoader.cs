/*
 * Loads the addressable scene at the MainScene address in single mode, which unloads the other
 * open scenes, and completes once it is loaded.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Dorrovo.Assets
{
    public sealed class SceneLoader
    {
        private const string MAIN_SCENE_ADDRESS = "MainScene";

        public async UniTask LoadMainSceneAsync()
        {
            await Addressables.LoadSceneAsync(MAIN_SCENE_ADDRESS, LoadSceneMode.Single).ToUniTask();
        }
    }
}
