/*
 * Loads the hero prefab from an Addressables reference, instantiates it through Zenject so its
 * HeroView gets injected, and wraps the view in a Hero that shares the destruction service and
 * raid settings.
 */
using Dorrovo.Assets;
using Dorrovo.Raids.Destructibles;
using Dorrovo.LoggerModule;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Raids.Hero
{
    public sealed class HeroFactory
    {
        private readonly AssetProvider _assetProvider;
        private readonly IInstantiator _instantiator;
        private readonly RaidSettings _raidSettings;
        private readonly DestructionService _destructionService;

        public HeroFactory(AssetProvider assetProvider,IInstantiator instantiator,RaidSettings raidSettings,
            DestructionService destructionService)
        {
            _assetProvider = assetProvider;
            _instantiator = instantiator;
            _raidSettings = raidSettings;
            _destructionService = destructionService;
        }

        public async UniTask<global::Dorrovo.Raids.Hero.Hero> CreateAsync(AssetReference reference, Vector3 position, Transform parent)
        {
            var prefab = await _assetProvider.LoadAsyncAsset<GameObject>(reference);
            // On a failed load the error is logged with the reference's runtime key and null is
            // returned, so callers have to handle a missing hero.
            if (!prefab.TryGet(out var gameObject))
            {
                LogProvider.LogError($"Can't load player prefab '{reference.RuntimeKey}'");
                return null;
            }

            // Places the copy at the given position under parent with no rotation, and returns its
            // HeroView component.
            var view = _instantiator.InstantiatePrefabForComponent<HeroView>(gameObject,position,Quaternion.identity,parent);
            return new global::Dorrovo.Raids.Hero.Hero(view,_destructionService,_raidSettings);
        }
    }
}
