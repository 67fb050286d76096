/*
 * Creates addressable asset wrappers: types deriving from Component load their GameObject and
 * fetch the component, and all other types load directly. GetAsyncAsset returns an unloaded
 * wrapper; LoadAsyncAsset also awaits its load.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Assets
{
    public sealed class AssetProvider
    {
        public IAsyncAsset<T> GetAsyncAsset<T>(object address) where T : Object
        {
            // IsSubclassOf is strict, so a T of Component itself takes the direct-load path.
            IAsyncAsset<T> result = typeof(T).IsSubclassOf(typeof(Component))
                ? new ComponentAsyncAsset<T>(address)
                : new ObjectAsyncAsset<T>(address);

            return result;
        }

        public async UniTask<IAsyncAsset<T>> LoadAsyncAsset<T>(object address) where T : Object
        {
            if (typeof(T).IsSubclassOf(typeof(Component)))
            {
                var asyncAsset = new ComponentAsyncAsset<T>(address);
                await asyncAsset.LoadAsync();

                return asyncAsset;
            }
            else
            {
                var asyncAsset = new ObjectAsyncAsset<T>(address);
                await asyncAsset.LoadAsync();

                return asyncAsset;
            }
        }
    }
}
