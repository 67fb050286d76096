// Stand-in for Zenject's installers: Installer<T> with its static Install, and MonoInstaller.
using System;
using UnityEngine;

namespace Zenject
{
    /// <summary>Base of the plain installers: makes bindings into <see cref="Container"/>.</summary>
    public abstract class InstallerBase
    {
        [NonSerialized] private DiContainer _container;

        protected DiContainer Container => _container;

        internal void SetContainer(DiContainer container) => _container = container;

        public abstract void InstallBindings();
    }

    /// <summary>An installer run with <c>MyInstaller.Install(container)</c>.</summary>
    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        /// <summary>Builds the installer through the container (its constructor may take dependencies) and runs its InstallBindings.</summary>
        public static void Install(DiContainer container)
        {
            if (container == null) throw new ZenjectException($"{TypeNames.Of(typeof(TDerived))}.Install was given no container");
            var installer = container.Instantiate<TDerived>();
            installer.SetContainer(container);
            installer.InstallBindings();
        }
    }

    /// <summary>
    /// An installer component on a context's object. ProjectContext.Create and SceneContext.Create
    /// give it the context's container and call InstallBindings, before any injection or Awake.
    /// </summary>
    public class MonoInstaller : MonoBehaviour
    {
        [NonSerialized] private DiContainer _container;

        protected DiContainer Container => _container;

        internal void SetContainer(DiContainer container) => _container = container;

        public virtual void InstallBindings()
        {
        }
    }
}
