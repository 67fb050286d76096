/*
 * Loads an addressable asset of type T directly by address and returns the handle's result; the
 * handle is invalid until LoadAsync starts a load.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Dorrovo.Assets
{
    public sealed class ObjectAsyncAsset<T> : IAsyncAsset<T> where T : Object
    {
        private AsyncOperationHandle<T> _handle;

        public object Address { get; }

        public ObjectAsyncAsset(object address)
        {
            Address = address;
        }

        public bool TryGet(out T result)
        {
            // Returns false both before any load and when the handle's result is null.
            if (_handle.IsValid())
            {
                result = _handle.Result;
                return result != null;
            }

            result = null;
            return false;
        }

        public async UniTask LoadAsync()
        {
            // Repeated calls await the same handle rather than loading twice.
            if (_handle.IsValid())
            {
                await _handle.ToUniTask();
                return;
            }

            try
            {
                _handle = Addressables.LoadAssetAsync<T>(Address);
                await _handle.ToUniTask();
            }
            catch (System.Exception exception)
            {
                // Logged and swallowed, so the awaiting caller continues and sees failure only
                // through TryGet.
                Debug.LogError($"Failed to load asset '{Address}': {exception}");
            }
        }
    }
}
