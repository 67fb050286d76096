// Stand-in for Zenject's DiContainer: bindings, constructor and member injection, parent fallback, prefab copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Holds bindings made by installers and builds objects from them. A type it has no binding
    /// for is looked up in the parent container; a dependency of an object bound in the parent is
    /// resolved in the parent. A DiContainer or IInstantiator dependency gets the resolving
    /// container, and a List&lt;T&gt; dependency gets an instance for every binding of T (this
    /// container's first, then its parents'; an empty list if there are none).
    /// </summary>
    public class DiContainer : IInstantiator
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, InjectInfo> InjectInfos = new Dictionary<Type, InjectInfo>();
        /// <summary>The concrete types being built right now, to report a circular dependency.</summary>
        private static readonly List<Type> Building = new List<Type>();

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, List<Binding>> _byContract = new Dictionary<Type, List<Binding>>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer() : this(null) { }

        public DiContainer(DiContainer parentContainer)
        {
            ParentContainer = parentContainer;
        }

        public DiContainer ParentContainer { get; }

        /// <summary>Where a prefab copy goes when no parent is given (the ProjectContext's object for the project container).</summary>
        internal Transform DefaultParent { get; set; }

        // ---------------------------------------------------------------- binding

        public ConcreteBinderGeneric<TContract> Bind<TContract>()
            => new ConcreteBinderGeneric<TContract>(AddBinding(new[] { typeof(TContract) }, null));

        public ConcreteBinderNonGeneric Bind(params Type[] contractTypes)
        {
            if (contractTypes == null || contractTypes.Length == 0)
                throw new ZenjectException("Bind needs at least one contract type");
            return new ConcreteBinderNonGeneric(AddBinding(contractTypes, null));
        }

        /// <summary>Binds T and every interface it implements (ITickable, IDisposable... included) to T.</summary>
        public FromBinderGeneric<T> BindInterfacesAndSelfTo<T>()
        {
            var contracts = new List<Type>(typeof(T).GetInterfaces()) { typeof(T) };
            return new FromBinderGeneric<T>(AddBinding(contracts, typeof(T)));
        }

        private Binding AddBinding(IReadOnlyList<Type> contracts, Type concrete)
        {
            var binding = new Binding(this, contracts.ToArray()) { Concrete = concrete };
            _bindings.Add(binding);
            foreach (Type contract in binding.Contracts)
            {
                if (!_byContract.TryGetValue(contract, out List<Binding> list))
                    _byContract[contract] = list = new List<Binding>();
                list.Add(binding);
            }
            return binding;
        }

        // ---------------------------------------------------------------- resolving

        /// <summary>The one instance bound to T here or in a parent; throws a ZenjectException if there is none or more than one.</summary>
        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type contractType)
        {
            if (TryResolveDependency(contractType, null, out object value)) return value;
            throw new ZenjectException($"Unable to resolve '{TypeNames.Of(contractType)}': no binding in this container or its parents");
        }

        /// <summary>As Resolve, but null when T has no binding here or in a parent.</summary>
        public T TryResolve<T>() where T : class => (T)TryResolve(typeof(T));

        public object TryResolve(Type contractType)
            => TryResolveDependency(contractType, null, out object value) ? value : null;

        /// <summary>The instances for this container's own bindings of T, in binding order (no parents).</summary>
        internal List<object> ResolveLocalAll(Type contractType)
        {
            var result = new List<object>();
            if (_byContract.TryGetValue(contractType, out List<Binding> list))
                foreach (Binding binding in list.ToArray())
                    result.Add(binding.GetInstance(contractType));
            return result;
        }

        private bool TryResolveDependency(Type type, Type building, out object value)
        {
            if (type == typeof(DiContainer) || type == typeof(IInstantiator))
            {
                value = this;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var all = (IList)Activator.CreateInstance(type);
                for (DiContainer c = this; c != null; c = c.ParentContainer)
                    foreach (object item in c.ResolveLocalAll(element))
                        all.Add(item);
                value = all;
                return true;
            }
            for (DiContainer c = this; c != null; c = c.ParentContainer)
            {
                if (!c._byContract.TryGetValue(type, out List<Binding> list) || list.Count == 0) continue;
                if (list.Count > 1)
                    throw new ZenjectException($"Found multiple matches when only one was expected for type '{TypeNames.Of(type)}'{While(building)}");
                value = list[0].GetInstance(type);
                return true;
            }
            value = null;
            return false;
        }

        private static string While(Type building)
        {
            if (building == null) return "";
            string text = $" while building object with type '{TypeNames.Of(building)}'";
            if (Building.Count > 1 && Building[Building.Count - 1] == building)
                text += $" (object graph: {string.Join(" -> ", Building.Select(TypeNames.Of))})";
            return text;
        }

        internal object GetSingleton(Type concrete)
        {
            if (_singletons.TryGetValue(concrete, out object instance)) return instance;
            instance = InstantiateExplicit(concrete);
            // A dependency may have asked for it again while it was built; the first one stays.
            if (_singletons.TryGetValue(concrete, out object existing)) return existing;
            _singletons[concrete] = instance;
            return instance;
        }

        // ---------------------------------------------------------------- instantiating

        /// <summary>Builds a T through its [Inject] constructor, else its public constructor with the most parameters, then fills its [Inject] members. T needs no binding.</summary>
        public T Instantiate<T>() => (T)Instantiate(typeof(T));

        public object Instantiate(Type concreteType) => InstantiateExplicit(concreteType);

        internal object InstantiateExplicit(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException($"Unable to instantiate '{TypeNames.Of(type)}': it is abstract or an interface; bind it with To<>() or FromInstance()");
            if (typeof(Object).IsAssignableFrom(type))
                throw new ZenjectException($"Unable to instantiate '{TypeNames.Of(type)}': a Unity object is made with InstantiatePrefab or bound FromInstance");
            if (Building.Contains(type))
                throw new ZenjectException($"Circular dependency: {string.Join(" -> ", Building.Select(TypeNames.Of))} -> {TypeNames.Of(type)}");
            Building.Add(type);
            try
            {
                ConstructorInfo constructor = PickConstructor(type);
                object instance;
                if (constructor == null)
                    instance = Activator.CreateInstance(type);
                else
                {
                    object[] args = ResolveParameters(constructor.GetParameters(), type);
                    instance = Invoke(() => constructor.Invoke(args));
                }
                InjectMembers(instance, type);
                return instance;
            }
            finally
            {
                Building.RemoveAt(Building.Count - 1);
            }
        }

        private static ConstructorInfo PickConstructor(Type type)
        {
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)));
            if (marked != null) return marked;
            ConstructorInfo[] candidates = all.Where(c => c.IsPublic).ToArray();
            if (candidates.Length == 0) candidates = all;
            if (candidates.Length == 0)
            {
                if (type.IsValueType) return null;
                throw new ZenjectException($"Unable to instantiate '{TypeNames.Of(type)}': it has no constructor");
            }
            return candidates.OrderByDescending(c => c.GetParameters().Length).First();
        }

        private object[] ResolveParameters(ParameterInfo[] parameters, Type building)
        {
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo p = parameters[i];
                if (TryResolveDependency(p.ParameterType, building, out object value))
                    values[i] = value;
                else if (p.HasDefaultValue)
                    values[i] = p.DefaultValue ?? (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
                else
                    throw new ZenjectException($"Unable to resolve '{TypeNames.Of(p.ParameterType)}'{While(building)}");
            }
            return values;
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---------------------------------------------------------------- member injection

        /// <summary>Fills the [Inject] fields and properties, then calls the [Inject] methods, base class first.</summary>
        public void Inject(object injectable)
        {
            if (injectable == null) throw new ZenjectException("Inject was given null");
            InjectMembers(injectable, injectable.GetType());
        }

        /// <summary>Injects every MonoBehaviour on the object and below it, active or not, children before their parents.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in InjectableBehaviours(gameObject))
                InjectMembers(behaviour, behaviour.GetType());
        }

        private static List<MonoBehaviour> InjectableBehaviours(GameObject root)
        {
            var result = new List<MonoBehaviour>();
            Collect(root.transform, result);
            return result;

            static void Collect(Transform node, List<MonoBehaviour> into)
            {
                foreach (Transform child in node)
                    Collect(child, into);
                into.AddRange(node.gameObject.GetComponents<MonoBehaviour>());
            }
        }

        private void InjectMembers(object target, Type type)
        {
            InjectInfo info = GetInjectInfo(type);
            foreach (FieldInfo field in info.Fields)
                field.SetValue(target, ResolveMember(field.FieldType, type));
            foreach (PropertyInfo property in info.Properties)
            {
                object value = ResolveMember(property.PropertyType, type);
                Invoke(() => { property.SetValue(target, value); return null; });
            }
            foreach (MethodInfo method in info.Methods)
            {
                object[] args = ResolveParameters(method.GetParameters(), type);
                Invoke(() => method.Invoke(target, args));
            }
        }

        private object ResolveMember(Type memberType, Type building)
        {
            if (TryResolveDependency(memberType, building, out object value)) return value;
            throw new ZenjectException($"Unable to resolve '{TypeNames.Of(memberType)}'{While(building)}");
        }

        private static InjectInfo GetInjectInfo(Type type)
        {
            if (InjectInfos.TryGetValue(type, out InjectInfo info)) return info;
            info = new InjectInfo();
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                info.Fields.AddRange(t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
                foreach (PropertyInfo property in t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute), false)))
                {
                    if (!property.CanWrite)
                        throw new ZenjectException($"[Inject] property '{property.Name}' of '{TypeNames.Of(t)}' has no setter");
                    info.Properties.Add(property);
                }
                info.Methods.AddRange(t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
            }
            return InjectInfos[type] = info;
        }

        private sealed class InjectInfo
        {
            public readonly List<FieldInfo> Fields = new List<FieldInfo>();
            public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        // ---------------------------------------------------------------- prefabs

        public GameObject InstantiatePrefab(Object prefab)
            => CopyPrefab(prefab, null, false, default, default);

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
            => CopyPrefab(prefab, parentTransform, false, default, default);

        public GameObject InstantiatePrefab(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
            => CopyPrefab(prefab, parentTransform, true, position, rotation);

        public T InstantiatePrefabForComponent<T>(Object prefab)
            => FindComponent<T>(CopyPrefab(prefab, null, false, default, default));

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform)
            => FindComponent<T>(CopyPrefab(prefab, parentTransform, false, default, default));

        public T InstantiatePrefabForComponent<T>(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
            => FindComponent<T>(CopyPrefab(prefab, parentTransform, true, position, rotation));

        /// <summary>The T on the copy's root, else the first one below it; default when the copy has none.</summary>
        private static T FindComponent<T>(GameObject copy)
            => copy.GetComponentsInChildren<T>(true).FirstOrDefault();

        /// <summary>
        /// Clones the prefab under an inactive holder so nothing of the copy wakes, injects every
        /// MonoBehaviour of it, then moves it under the wanted parent (local placement kept, or the
        /// given world position and rotation), where it wakes if that parent is active. The prefab
        /// itself is never touched.
        /// </summary>
        private GameObject CopyPrefab(Object prefab, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!prefab) throw new ZenjectException("InstantiatePrefab was given a null prefab");
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (!source) throw new ZenjectException($"InstantiatePrefab needs a GameObject or a Component, not '{TypeNames.Of(prefab.GetType())}'");
            Transform holder = ZenjectRuntime.Holder;
            GameObject copy = placed ? Object.Instantiate(source, position, rotation, holder) : Object.Instantiate(source, holder);
            try
            {
                InjectGameObject(copy);
            }
            catch
            {
                Object.DestroyImmediate(copy);
                throw;
            }
            Transform target = parent ? parent : DefaultParent ? DefaultParent : null;
            if (placed && target)
            {
                // Local values that give the wanted world placement once under the target, set
                // before the move so Awake already sees them.
                copy.transform.localPosition = target.InverseTransformPoint(position);
                copy.transform.localRotation = Quaternion.Inverse(target.rotation) * rotation;
            }
            copy.transform.SetParent(target, false);
            return copy;
        }
    }
}
