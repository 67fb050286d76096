/*
 * Makes a view by looking up a preloaded prefab by address in ViewPrefabProvider and instantiating
 * it through the Zenject instantiator, so the copy gets its injections. An address that was not
 * loaded logs an error and returns null instead of throwing.
 */
using Dorrovo.LoggerModule;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.Core.ViewFactory
{
    public sealed class ViewFactory : IViewFactory
    {
        private readonly ViewPrefabProvider _viewPrefabProvider;
        private readonly IInstantiator _instantiator;

        public ViewFactory(ViewPrefabProvider viewPrefabProvider, IInstantiator instantiator)
        {
            _viewPrefabProvider = viewPrefabProvider;
            _instantiator = instantiator;
        }

        public T Create<T>(string address, Transform parent = null) where T : MonoBehaviour
        {
            if (!_viewPrefabProvider.TryGetGameObject(address, out GameObject prefab))
            {
                LogProvider.LogError($"View prefab '{address}' not found");
                return null;
            }

            return _instantiator.InstantiatePrefabForComponent<T>(prefab, parent);
        }
    }
}
