// Stand-in for Unity Addressables: loads from the game's Content/ folder (files, blank art, placeholder prefabs, registered scenes).
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>The host registers the scenes that LoadSceneAsync builds.</summary>
        public static void RegisterScene(string key, Action build) => Scenes[key] = build;

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            string address = key is AssetReference reference ? reference.RuntimeKey?.ToString() : key?.ToString();
            try
            {
                return new AsyncOperationHandle<T>((T)(object)ContentFolder.Load(address, typeof(T)), null);
            }
            catch (Exception e)
            {
                // The error here is a plain Exception whose message starts with the name.
                // Addressables fails a missing key with an InvalidKeyException, so a catch for
                // that type will not match here.
                return new AsyncOperationHandle<T>(default, new Exception($"InvalidKeyException: no asset of type {typeof(T).Name} at '{address}': {e.Message}", e));
            }
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string address = key?.ToString();
            if (!Scenes.TryGetValue(address ?? "", out Action build))
                return new AsyncOperationHandle<SceneInstance>(default, new Exception($"InvalidKeyException: no scene '{address}'"));
            if (mode == LoadSceneMode.Single)
                SceneManager.UnloadAll();
            build();
            return new AsyncOperationHandle<SceneInstance>(new SceneInstance(address), null);
        }

        /// <summary>
        /// Release does nothing in this stub. In Addressables it lowers the handle's reference
        /// count and unloads the asset at zero; here loaded assets stay cached in ContentFolder.
        /// </summary>
        public static void Release<T>(AsyncOperationHandle<T> handle) { }
        public static void Release(object asset) { }

        internal static void Reset() => Scenes.Clear();
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference() { }
        public AssetReference(string guid) => m_AssetGUID = guid;

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        /// <summary>
        /// Any non-empty GUID counts as valid here, while Addressables also requires it to parse as
        /// a GUID.
        /// </summary>
        public virtual bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);
        public AsyncOperationHandle<T> LoadAssetAsync<T>() => Addressables.LoadAssetAsync<T>(this);
        public override string ToString() => $"[{m_AssetGUID}]";
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT() { }
        public AssetReferenceT(string guid) : base(guid) { }
    }

    [Serializable]
    public class AssetReferenceGameObject : AssetReferenceT<GameObject>
    {
        public AssetReferenceGameObject(string guid) : base(guid) { }
    }

    public class AssetReferenceUIRestriction : Attribute
    {
        public virtual bool ValidateAsset(Object obj) => true;
        public virtual bool ValidateAsset(string path) => true;
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>Loads complete at once: the content is on disk beside the game.</summary>
    public struct AsyncOperationHandle<T>
    {
        private readonly bool _valid;

        internal AsyncOperationHandle(T result, Exception error)
        {
            _valid = true;
            Result = result;
            OperationException = error;
        }

        public T Result { get; }
        public Exception OperationException { get; }
        public bool IsDone => _valid;
        public AsyncOperationStatus Status => !_valid ? AsyncOperationStatus.None : OperationException == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
        public bool IsValid() => _valid;
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public readonly struct SceneInstance
    {
        public SceneInstance(string name) => Scene = new Scene(name);
        public Scene Scene { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public readonly struct Scene
    {
        public Scene(string name) => this.name = name;
        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys every object that is not kept across scene loads.</summary>
        internal static void UnloadAll()
        {
            foreach (GameObject root in EngineLoop.SceneRoots())
                Object.Destroy(root);
            Object.FlushDestroyed();
        }
    }
}

namespace Cysharp.Threading.Tasks
{
    public static class AddressablesAsyncExtensions
    {
        public static async UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle)
        {
            if (handle.Status == AsyncOperationStatus.Failed) throw handle.OperationException;
            return handle.Result;
        }
    }
}
