using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Utils.AutoSaveScriptableObjects
{
    /// <summary>
    /// Holds one ScriptableObject asset of type T and returns it from GetAsset.
    /// </summary>
    public class EditorScriptableObjectLoader<T> where T : ScriptableObject
    {
        private T _asset;

        public T GetAsset()
        {
            return _asset;
        }
    }
}
