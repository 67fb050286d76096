// Stand-in for Zenject's IInstantiator: creates objects and prefab copies with their dependencies injected.
using UnityEngine;

namespace Zenject
{
    /// <summary>Implemented by <see cref="DiContainer"/>; a constructor parameter of this type gets its container.</summary>
    public interface IInstantiator
    {
        /// <summary>Builds a T through its public constructor with the most parameters, then fills its [Inject] members.</summary>
        T Instantiate<T>();

        /// <summary>Copies the prefab, injects every MonoBehaviour of the copy before its Awake, then activates it.</summary>
        GameObject InstantiatePrefab(Object prefab);
        GameObject InstantiatePrefab(Object prefab, Transform parentTransform);
        GameObject InstantiatePrefab(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform);

        /// <summary>As InstantiatePrefab, returning the T on the copy's root or else below it; default if there is none.</summary>
        T InstantiatePrefabForComponent<T>(Object prefab);
        T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform);
        T InstantiatePrefabForComponent<T>(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform);
    }
}
