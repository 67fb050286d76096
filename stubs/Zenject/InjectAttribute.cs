// Stand-in for Zenject: the [Inject] attribute, the ZenjectException and the lifecycle interfaces.
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a field, property or method to be filled by the container after construction, or the
    /// constructor the container should use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
                    | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>Thrown for a missing or ambiguous binding, a circular dependency or a bad binding.</summary>
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Called once, after the context's install and injection, in binding order.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Called every frame on EngineLoop.Update while the context lives.</summary>
    public interface ITickable
    {
        void Tick();
    }

    /// <summary>Called every frame on EngineLoop.LateUpdate while the context lives.</summary>
    public interface ILateTickable
    {
        void LateTick();
    }
}
