/*
 * Loads the player prefab named by RunnerSettings.PlayerReference and instantiates it through
 * Zenject, so the spawned controller has its settings injected. Each call loads and instantiates a
 * new player.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.LoggerModule;
using UnityEngine;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerPlayerFactory
    {
        private readonly AssetProvider _assetProvider;
        private readonly IInstantiator _instantiator;
        private readonly RunnerSettings _runnerSettings;

        public RunnerPlayerFactory(AssetProvider assetProvider, IInstantiator instantiator, RunnerSettings runnerSettings)
        {
            _assetProvider = assetProvider;
            _instantiator = instantiator;
            _runnerSettings = runnerSettings;
        }

        /// <summary>
        /// Returns null after logging if the prefab fails to load. On success the player is placed
        /// at the given position with no rotation, under the given parent.
        /// </summary>
        public async UniTask<RunnerPlayerController> CreateAsync(Vector3 position, Transform parent)
        {
            IAsyncAsset<GameObject> playerResult = await _assetProvider.LoadAsyncAsset<GameObject>(_runnerSettings.PlayerReference);
            if (playerResult.TryGet(out GameObject playerPrefab) == false)
            {
                LogProvider.LogError($"Can't load runner player '{_runnerSettings.PlayerReference.RuntimeKey}'");
                return null;
            }

            return _instantiator.InstantiatePrefabForComponent<RunnerPlayerController>(
                playerPrefab,
                position,
                Quaternion.identity,
                parent
            );
        }
    }
}
