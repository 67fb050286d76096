/*
 * LoadAssets builds a Canvas root that survives scene loads and, under it, one child per layer of
 * CanvasOrderSettings in list order, so later layers draw above earlier ones. GetLayerRoot then
 * returns a layer's transform by its name.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Dorrovo.LoggerModule;
using UnityEngine;

namespace Dorrovo.Windows.Core.WindowOrder
{
    /// <summary>
    /// Makes the UI root that outlives scene loads, with one root per layer in the settings' order.
    /// </summary>
    public sealed class WindowRootProvider
    {
        private readonly CanvasOrderSettings _canvasOrderSettings;
        private readonly Dictionary<string, Transform> _layerRoots = new Dictionary<string, Transform>();
        private Transform _root;

        public WindowRootProvider(CanvasOrderSettings canvasOrderSettings)
        {
            _canvasOrderSettings = canvasOrderSettings;
        }

        public UniTask LoadAssets()
        {
            // Repeat calls return at once, so the root and its layers are built only once per
            // provider.
            if (_root != null)
            {
                return UniTask.CompletedTask;
            }

            var root = new GameObject("WindowsRoot", typeof(RectTransform), typeof(Canvas));
            Object.DontDestroyOnLoad(root);
            _root = root.transform;

            foreach (WindowLayerStaticData layer in _canvasOrderSettings.Layers)
            {
                var layerRoot = new GameObject(layer.LayerName, typeof(RectTransform));
                layerRoot.transform.SetParent(_root, false);
                // Two layers with the same name each get an object, but the lookup keeps only the
                // later one.
                _layerRoots[layer.LayerName] = layerRoot.transform;
            }

            return UniTask.CompletedTask;
        }

        public Transform GetLayerRoot(string layerName)
        {
            if (_layerRoots.TryGetValue(layerName, out Transform layerRoot))
            {
                return layerRoot;
            }

            // An unknown name, or a call before LoadAssets, falls back to the canvas root, which
            // is null before loading.
            LogProvider.LogError($"Window layer '{layerName}' not found");
            return _root;
        }
    }
}
