/*
 * Loads a raid map prefab from an Addressables reference through the asset provider, then
 * instantiates it through the Zenject instantiator so the new instance gets its dependencies
 * injected. On a failed load it logs the reference's runtime key and returns null, so callers must
 * check the result before using the view.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;
using static Dorrovo.LoggerModule.LogProvider;

namespace Dorrovo.Raids
{
    public sealed class RaidMapLoader
    {
        private readonly AssetProvider _assetProvider;
        private readonly IInstantiator _instantiator;

        public RaidMapLoader(AssetProvider assetProvider, IInstantiator instantiator)
        {
            _assetProvider = assetProvider;
            _instantiator = instantiator;
        }

        public async UniTask<RaidMapView> LoadAsync(AssetReference reference)
        {
            IAsyncAsset<GameObject> result = await _assetProvider.LoadAsyncAsset<GameObject>(reference);
            if (!result.TryGet(out GameObject prefab))
            {
                LogError($"Can't load raid map '{reference.RuntimeKey}'");
                return null;
            }

            RaidMapView view = _instantiator.InstantiatePrefabForComponent<RaidMapView>(prefab);
            return view;
        }
    }
}
