/*
 * Loads a map prefab through AssetProvider and instantiates it with Zenject's IInstantiator. It
 * can then place the camera target at the run's start.
 */
using System;
using Unity.Cinemachine;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.LoggerModule;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerMapLoader
    {
        private readonly AssetProvider _assetProvider;
        private readonly IInstantiator _instantiator;

        public RunnerMapLoader(AssetProvider assetProvider, IInstantiator instantiator)
        {
            _assetProvider = assetProvider;
            _instantiator = instantiator;
        }

        /// <summary>
        /// Returns null after logging when the asset cannot be loaded, so callers must check the
        /// result. On success the gameplay camera is switched on and the death camera off, whatever
        /// their state in the prefab.
        /// </summary>
        public async UniTask<RunnerMapView> LoadAsync(AssetReference reference)
        {
            IAsyncAsset<GameObject> result = await _assetProvider.LoadAsyncAsset<GameObject>(reference);
            if (result.TryGet(out GameObject prefab) == false)
            {
                LogProvider.LogError($"Can't load runner map '{reference.RuntimeKey}'");
                return null;
            }

            RunnerMapView mapView = _instantiator.InstantiatePrefabForComponent<RunnerMapView>(prefab);
            mapView.Camera.gameObject.SetActive(true);
            mapView.DeathCamera.gameObject.SetActive(false);
            return mapView;
        }

        public void SnapCameraToStart(RunnerMapView map, Vector3 startPosition)
        {
            map.CameraTarget.Sync(startPosition.z);
            map.CameraTarget.SetTargetX(startPosition.x);
            // Clearing PreviousStateIsValid makes Cinemachine cut to the new target instead of
            // blending from the old camera position.
            map.Camera.PreviousStateIsValid = false;
        }
    }
}
