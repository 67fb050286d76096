/*
 * Creates windows from prefabs looked up by address. The prefab comes from the view prefab
 * provider and is instantiated through Zenject's instantiator so injection runs. The window's core
 * is then put under the root for its layer and renamed after the prefab. Failures are logged and
 * reported by a false return.
 */
using Dorrovo.Windows.Core.ViewFactory;
using Dorrovo.LoggerModule;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.Core
{
    public sealed class WindowFactory
    {
        private readonly ViewPrefabProvider _viewPrefabProvider;
        private readonly ICategoryLog _log;
        private readonly IInstantiator _instantiator;
        private readonly WindowOrder.WindowRootProvider _windowRootProvider;

        public WindowFactory(
            ViewPrefabProvider viewPrefabProvider,
            ILogProvider logProvider,
            IInstantiator instantiator,
            WindowOrder.WindowRootProvider windowRootProvider)
        {
            _windowRootProvider = windowRootProvider;
            _instantiator = instantiator;
            _log = logProvider.GetLogger();

            _viewPrefabProvider = viewPrefabProvider;
        }

        /// <summary>
        /// On any failure windowHandler is left null and an error is logged.
        /// </summary>
        public bool TryCreateWindow<T>(string address, out T windowHandler) where T : class, IWindowHandler
        {
            windowHandler = default;

            if (!_viewPrefabProvider.TryGetGameObject(address, out GameObject prefab))
            {
                return FalseWithError($"Prefab for '{address}' not found");
            }

            // A null result here is treated as the prefab carrying no T component.
            windowHandler = _instantiator.InstantiatePrefabForComponent<T>(prefab);

            if (windowHandler == null)
            {
                return FalseWithError($"IWindowHandler in asset '{address}' not found");
            }

            IWindowCore windowCore = windowHandler.WindowCore;
            // The layer root is picked by the window's layer name. Parenting with
            // worldPositionStays false keeps the prefab's local position, rotation and scale under
            // that root, and renaming gives the instance the prefab's name.
            Transform windowLayerRoot = _windowRootProvider.GetLayerRoot(windowCore.WindowLayerName);
            windowCore.SetParent(windowLayerRoot, false);
            windowCore.SetName(prefab.name);

            return true;
        }

        private bool FalseWithError(string message)
        {
            _log.LogError(message);
            return false;
        }
    }
}
