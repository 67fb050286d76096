// Stand-in for Zenject's contexts: ProjectContext and SceneContext, and the frame driving of their IInitializable, ITickable, ILateTickable and IDisposable bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>A context component: owns a container for the objects under its GameObject.</summary>
    public abstract class Context : MonoBehaviour
    {
        [NonSerialized] private DiContainer _container;
        [NonSerialized] private ContextLifecycle _lifecycle;

        public DiContainer Container => _container;

        /// <summary>
        /// Install, resolve, inject, initialize, wake: runs the installers into the container,
        /// builds every IInitializable, ITickable, ILateTickable and IDisposable bound in it,
        /// injects every MonoBehaviour under the root (active or not), calls Initialize, starts
        /// ticking, then activates the root so its Awake runs after injection.
        /// </summary>
        internal void Run(GameObject root, DiContainer container, MonoInstaller[] installers)
        {
            _container = container;
            if (installers == null || installers.Length == 0)
                installers = root.GetComponents<MonoInstaller>();
            if (root.activeInHierarchy && root.GetComponentsInChildren<MonoBehaviour>(true).Any(b => b is not MonoInstaller && b is not Context))
                Debug.LogWarning($"{GetType().Name} root '{root.name}' was already active: its behaviours woke before injection. Create the root inactive.");

            foreach (MonoInstaller installer in installers)
            {
                if (!installer) continue;
                installer.SetContainer(container);
                installer.InstallBindings();
            }

            _lifecycle = new ContextLifecycle(container);
            container.InjectGameObject(root);
            OnDestroyed += _lifecycle.Dispose;
            ZenjectRuntime.Register(_lifecycle);
            _lifecycle.Initialize();
            if (!root.activeSelf) root.SetActive(true);
        }
    }

    /// <summary>
    /// The one context for the whole run; its container is the parent of every scene container,
    /// and prefabs it copies without a parent go under its object.
    /// </summary>
    public sealed class ProjectContext : Context
    {
        private static ProjectContext _instance;

        public static bool HasInstance => _instance;

        /// <summary>The running ProjectContext; throws if ProjectContext.Create has not been called (or the engine was reset).</summary>
        public static ProjectContext Instance
            => _instance ? _instance : throw new ZenjectException("There is no ProjectContext: call ProjectContext.Create first");

        /// <summary>
        /// Builds the project container from the installers (the MonoInstallers on the root when
        /// none are given), injects every MonoBehaviour under the root, then activates the root.
        /// Create the root inactive so its behaviours' Awake runs after injection. The root is
        /// kept across scene loads.
        /// </summary>
        public static ProjectContext Create(GameObject root, params MonoInstaller[] installers)
        {
            if (!root) throw new ZenjectException("ProjectContext.Create was given no root");
            if (HasInstance) throw new ZenjectException("A ProjectContext already exists");
            ZenjectRuntime.Touch();
            ProjectContext context = root.GetComponent<ProjectContext>();
            if (!context) context = root.AddComponent<ProjectContext>();
            // Set before the root wakes: its Awake may already load a scene.
            _instance = context;
            DontDestroyOnLoad(root);
            var container = new DiContainer(null) { DefaultParent = root.transform };
            try
            {
                context.Run(root, container, installers);
            }
            catch
            {
                _instance = null;
                throw;
            }
            return context;
        }

        internal static void Drop() => _instance = null;
    }

    /// <summary>A scene's context: its container's parent is the project container.</summary>
    public sealed class SceneContext : Context
    {
        private static readonly List<SceneContext> Live = new List<SceneContext>();

        /// <summary>The most recently created scene context that is not destroyed, or null.</summary>
        public static SceneContext Current
        {
            get
            {
                Live.RemoveAll(c => !c);
                return Live.Count > 0 ? Live[Live.Count - 1] : null;
            }
        }

        /// <summary>
        /// Builds a scene container under the project container (if there is one) from the
        /// installers (the MonoInstallers on the root when none are given), injects every
        /// MonoBehaviour under the root, then activates the root. Create the root inactive so its
        /// behaviours' Awake runs after injection. Destroying the root (or this component)
        /// disposes the container's IDisposables and stops its ticking.
        /// </summary>
        public static SceneContext Create(GameObject root, params MonoInstaller[] installers)
        {
            if (!root) throw new ZenjectException("SceneContext.Create was given no root");
            ZenjectRuntime.Touch();
            SceneContext context = root.GetComponent<SceneContext>();
            if (!context) context = root.AddComponent<SceneContext>();
            Live.Add(context);
            DiContainer parent = ProjectContext.HasInstance ? ProjectContext.Instance.Container : null;
            try
            {
                context.Run(root, new DiContainer(parent), installers);
            }
            catch
            {
                Live.Remove(context);
                throw;
            }
            return context;
        }

        internal static void Drop() => Live.Clear();
    }

    /// <summary>The IInitializable, ITickable, ILateTickable and IDisposable bindings of one context's container.</summary>
    internal sealed class ContextLifecycle
    {
        private readonly List<IInitializable> _initializables;
        private readonly List<ITickable> _tickables;
        private readonly List<ILateTickable> _lateTickables;
        private readonly List<IDisposable> _disposables;

        public ContextLifecycle(DiContainer container)
        {
            _initializables = Local<IInitializable>(container);
            _tickables = Local<ITickable>(container);
            _lateTickables = Local<ILateTickable>(container);
            _disposables = Local<IDisposable>(container);
        }

        public bool Disposed { get; private set; }

        private static List<T> Local<T>(DiContainer container)
            => container.ResolveLocalAll(typeof(T)).Where(o => o != null).Cast<T>().Distinct(new SameInstance<T>()).ToList();

        public void Initialize()
        {
            foreach (IInitializable initializable in _initializables)
                Guard(initializable.Initialize);
        }

        public void Tick()
        {
            foreach (ITickable tickable in _tickables)
            {
                if (Disposed) return;
                Guard(tickable.Tick);
            }
        }

        public void LateTick()
        {
            foreach (ILateTickable tickable in _lateTickables)
            {
                if (Disposed) return;
                Guard(tickable.LateTick);
            }
        }

        /// <summary>Stops the ticking and disposes in the reverse of binding order.</summary>
        public void Dispose()
        {
            if (Disposed) return;
            Disposed = true;
            ZenjectRuntime.Unregister(this);
            for (int i = _disposables.Count - 1; i >= 0; i--)
                Guard(_disposables[i].Dispose);
        }

        /// <summary>An exception is logged and the others still run, as Unity does with a throwing Update.</summary>
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private sealed class SameInstance<T> : IEqualityComparer<T>
        {
            public bool Equals(T a, T b) => ReferenceEquals(a, b);
            public int GetHashCode(T obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>Drives the live contexts from the engine's frames; forgets everything on EngineLoop.Resetting.</summary>
    internal static class ZenjectRuntime
    {
        private static readonly List<ContextLifecycle> Lifecycles = new List<ContextLifecycle>();
        private static GameObject _holder;

        static ZenjectRuntime()
        {
            EngineLoop.Update += Tick;
            EngineLoop.LateUpdate += LateTick;
            EngineLoop.Resetting += Reset;
        }

        /// <summary>An inactive object that prefab copies wait under while they are injected.</summary>
        public static Transform Holder
        {
            get
            {
                if (!_holder)
                {
                    _holder = new GameObject("Zenject prefab holder");
                    _holder.SetActive(false);
                    Object.DontDestroyOnLoad(_holder);
                }
                return _holder.transform;
            }
        }

        /// <summary>Runs the static constructor, so EngineLoop.Resetting is heard from the first context on.</summary>
        public static void Touch() { }

        public static void Register(ContextLifecycle lifecycle) => Lifecycles.Add(lifecycle);
        public static void Unregister(ContextLifecycle lifecycle) => Lifecycles.Remove(lifecycle);

        private static void Tick()
        {
            foreach (ContextLifecycle lifecycle in Lifecycles.ToArray())
                if (!lifecycle.Disposed) lifecycle.Tick();
        }

        private static void LateTick()
        {
            foreach (ContextLifecycle lifecycle in Lifecycles.ToArray())
                if (!lifecycle.Disposed) lifecycle.LateTick();
        }

        private static void Reset()
        {
            Lifecycles.Clear();
            ProjectContext.Drop();
            SceneContext.Drop();
            _holder = null;
        }
    }
}
