// Stand-in for Zenject's binding statements: Bind<T>().To<U>().FromInstance(x).AsSingle() and their binder types.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindingScope { Transient, Single }

    /// <summary>One binding statement: its contract types and how it yields an instance.</summary>
    internal sealed class Binding
    {
        public Binding(DiContainer container, IReadOnlyList<Type> contracts)
        {
            Container = container;
            Contracts = contracts;
        }

        /// <summary>The container the statement was made in; the instance is built from its bindings.</summary>
        public DiContainer Container { get; }
        public IReadOnlyList<Type> Contracts { get; }
        /// <summary>The type built; null builds each contract type itself.</summary>
        public Type Concrete { get; set; }
        public bool HasInstance { get; private set; }
        public object Instance { get; private set; }
        public BindingScope Scope { get; set; } = BindingScope.Transient;

        public void SetInstance(object instance)
        {
            if (instance != null)
                foreach (Type contract in Contracts)
                    if (!contract.IsInstanceOfType(instance))
                        throw new ZenjectException($"Invalid binding: the instance of '{TypeNames.Of(instance.GetType())}' is not a '{TypeNames.Of(contract)}'");
            HasInstance = true;
            Instance = instance;
        }

        public void SetConcrete(Type concrete)
        {
            foreach (Type contract in Contracts)
                if (!contract.IsAssignableFrom(concrete))
                    throw new ZenjectException($"Invalid binding: '{TypeNames.Of(concrete)}' does not derive from '{TypeNames.Of(contract)}'");
            Concrete = concrete;
        }

        /// <summary>The instance for one of the contracts, built in the binding's own container.</summary>
        public object GetInstance(Type contract)
        {
            if (HasInstance) return Instance;
            Type concrete = Concrete ?? contract;
            return Scope == BindingScope.Single
                ? Container.GetSingleton(concrete)
                : Container.InstantiateExplicit(concrete);
        }
    }

    /// <summary>The end of a binding statement (what BindCheckedInstance returns).</summary>
    public class ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ConcreteIdArgConditionCopyNonLazyBinder(Binding binding) => Binding = binding;

        internal Binding Binding { get; }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding) : base(binding) { }

        /// <summary>One instance per concrete type in this container, shared by every contract bound to it.</summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            Binding.Scope = BindingScope.Single;
            return this;
        }
    }

    public class FromBinderNonGeneric : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinderNonGeneric(Binding binding) : base(binding) { }

        /// <summary>Every contract resolves to this instance (null is allowed and resolves to null).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            Binding.SetInstance(instance);
            return this;
        }
    }

    public class ConcreteBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteBinderNonGeneric(Binding binding) : base(binding) { }

        public FromBinderNonGeneric To<TConcrete>() => To(typeof(TConcrete));

        public FromBinderNonGeneric To(Type concreteType)
        {
            Binding.SetConcrete(concreteType);
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding) { }

        /// <summary>Every contract resolves to this instance (null is allowed and resolves to null).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            Binding.SetInstance(instance);
            return this;
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(Binding binding) : base(binding) { }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.SetConcrete(typeof(TConcrete));
            return new FromBinderGeneric<TConcrete>(Binding);
        }
    }

    internal static class TypeNames
    {
        /// <summary>The type's C# name with its namespace, e.g. System.Collections.Generic.List&lt;Game.Foo&gt;.</summary>
        public static string Of(Type type)
        {
            if (type == null) return "null";
            if (type.IsArray) return Of(type.GetElementType()) + "[]";
            string name = type.IsNested ? Of(type.DeclaringType) + "." + type.Name : (type.Namespace != null ? type.Namespace + "." : "") + type.Name;
            if (!type.IsGenericType) return name;
            int tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            var args = new List<string>();
            foreach (Type arg in type.GetGenericArguments()) args.Add(Of(arg));
            return $"{name}<{string.Join(", ", args)}>";
        }
    }
}
