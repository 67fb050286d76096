/*
 * Loads an addressable GameObject by address and exposes its component of type T; the handle stays
 * default, and so invalid, until LoadAsync starts a load.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Dorrovo.Assets
{
    public sealed class ComponentAsyncAsset<T> : IAsyncAsset<T> where T : Object
    {
        private AsyncOperationHandle<GameObject> _handle;

        public object Address { get; }

        public ComponentAsyncAsset(object address)
        {
            Address = address;
        }

        public bool TryGet(out T result)
        {
            if (!_handle.IsValid() || _handle.Result == null)
            {
                result = null;
                return false;
            }

            // Looks on the loaded prefab asset itself, not on an instance; a missing component
            // yields false.
            result = _handle.Result.GetComponent<T>();
            return result != null;
        }

        public async UniTask LoadAsync()
        {
            // A repeated call awaits the existing handle instead of starting a second load.
            if (_handle.IsValid())
            {
                await _handle.ToUniTask();
                return;
            }

            try
            {
                _handle = Addressables.LoadAssetAsync<GameObject>(Address);
                await _handle.ToUniTask();
            }
            catch (System.Exception exception)
            {
                // The exception is logged, not rethrown, so callers learn of failure only through
                // TryGet afterward.
                Debug.LogError($"Failed to load asset '{Address}': {exception}");
            }
        }
    }
}
