using UnityEngine;
using Zenject;

namespace Dorrovo.Utils.Zenject
{
    /// <summary>
    /// Resolves a service from the running scene's container; false when no scene runs.
    /// </summary>
    public static class EditorContextResolver
    {
        public static bool TryResolve<T>(out T service) where T : class
        {
            SceneContext sceneContext = Object.FindObjectOfType<SceneContext>();
            service = sceneContext != null ? sceneContext.Container.TryResolve<T>() : null;
            return service != null;
        }
    }
}
