/*
 * Awaits each address provider's load through AssetProvider one after another and stores each
 * prefab in ViewPrefabProvider, which ViewFactory reads later. It must finish before views are
 * created from those addresses.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;

namespace Dorrovo.Windows.Core.ViewFactory
{
    /// <summary>
    /// Loads the prefab of every preloaded view address into the provider.
    /// </summary>
    public sealed class ViewPrefabLoader
    {
        private readonly List<IPreloadViewAddressProvider> _addressProviders;
        private readonly AssetProvider _assetProvider;
        private readonly ViewPrefabProvider _viewPrefabProvider;

        public ViewPrefabLoader(List<IPreloadViewAddressProvider> addressProviders, AssetProvider assetProvider,
            ViewPrefabProvider viewPrefabProvider)
        {
            _addressProviders = addressProviders;
            _assetProvider = assetProvider;
            _viewPrefabProvider = viewPrefabProvider;
        }

        public async UniTask LoadViewPrefabs()
        {
            foreach (IPreloadViewAddressProvider addressProvider in _addressProviders)
            {
                IAsyncAsset<GameObject> asset = await _assetProvider.LoadAsyncAsset<GameObject>(addressProvider.Address);

                // An address whose load gives no asset is skipped without a message; ViewFactory
                // logs the error when that view is first requested.
                if (asset.TryGet(out GameObject prefab))
                {
                    _viewPrefabProvider.Add(addressProvider.Address, prefab);
                }
            }
        }
    }
}
