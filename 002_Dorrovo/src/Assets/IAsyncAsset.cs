/*
 * Addressable asset wrapper: load once by address, then read the asset through TryGet.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Assets
{
    public interface IAsyncAsset<T> where T : Object
    {
        bool TryGet(out T result);
        UniTask LoadAsync();
        object Address { get; }
    }
}
