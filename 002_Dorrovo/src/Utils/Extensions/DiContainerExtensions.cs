/*
 * Binds an instance as a singleton of T. When the instance is null it logs an error first, and the
 * binding is still made.
 */
using Zenject;

namespace Dorrovo.Utils.Extensions
{
    public static class DiContainerExtensions
    {
        public static ConcreteIdArgConditionCopyNonLazyBinder BindCheckedInstance<T>(this DiContainer container, T obj)
        {
            if (obj == null)
            {
                UnityEngine.Debug.LogError($"Can't bind null object '{typeof(T)}'");
            }

            return container.Bind<T>().FromInstance(obj).AsSingle();
        }
    }
}
