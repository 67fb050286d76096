/*
 * Loads the loading screen prefab by address, places an instance under the window root of the
 * layer that the prefab declares, and later hides and destroys it. LoadAssets and HideAsync share
 * the one _behaviour instance. LoadAssets does nothing while an instance exists, and HideAsync
 * does nothing when none exists, so each new screen needs a load followed by a hide.
 */
using System;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.WindowOrder;
using UnityEngine;

namespace Dorrovo.Windows.LoadingScreen
{
    public sealed class LoadingScreen : ILoadingScreen
    {
        private const string ADDRESS = "LoadingScreen";
        
        private readonly AssetProvider _assetProvider;
        private readonly WindowRootProvider _windowRootProvider;

        private LoadingScreenBehaviour _behaviour;

        public LoadingScreen(AssetProvider assetProvider, WindowRootProvider windowRootProvider)
        {
            _assetProvider = assetProvider;
            _windowRootProvider = windowRootProvider;
        }

        public async UniTask LoadAssets()
        {
            // A screen is already shown, so a repeated call neither reloads the asset nor restarts
            // the progress.
            if (_behaviour != null)
            {
                return;
            }
            
            var assetRef = await _assetProvider.LoadAsyncAsset<LoadingScreenBehaviour>(ADDRESS);
            if (assetRef.TryGet(out var behaviour) == false)
            {
                throw new Exception("Can't find asset 'LoadingScreen'");
            }
            
            // The layer is read from the loaded prefab, so the screen's draw order is set on the
            // asset and not here.
            var layerName =  behaviour.WindowLayer.LayerName;
            var root = _windowRootProvider.GetLayerRoot(layerName);
            _behaviour = UnityEngine.Object.Instantiate(behaviour, root);
            _behaviour.name = ADDRESS;
            _behaviour.ShowFeedback.PlayFeedbacks();
            _behaviour.StartProgress();
        }
        
        public async UniTask HideAsync()
        {
            if (_behaviour == null)
            {
                return;
            }
            
            await _behaviour.CompleteProgressAsync();
            await _behaviour.HideFeedback.PlayFeedbacksAsync();
            UnityEngine.Object.Destroy(_behaviour.gameObject);
            // Clearing the reference lets the next LoadAssets create a new instance.
            _behaviour = null;
        }
    }
}
