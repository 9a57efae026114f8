// Stands in for Zenject's DiContainer: bindings by contract type and id, singletons, transients, factories and [Inject] injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer ParentContainer { get; }

        public DiContainer() : this(null) { }

        public DiContainer(DiContainer parentContainer)
        {
            ParentContainer = parentContainer;
            Bind<DiContainer>().FromInstance(this);
        }

        #region Binding

        public ConcreteIdBinder<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinder<TContract>(AddBinding(typeof(TContract), typeof(TContract)));
        }

        /// <summary>Binds T and every interface T implements to the same binding.</summary>
        public ConcreteIdBinder<TContract> BindAllInterfacesAndSelf<TContract>()
        {
            var info = AddBinding(typeof(TContract), typeof(TContract));
            info.Contracts.AddRange(typeof(TContract).GetInterfaces());
            return new ConcreteIdBinder<TContract>(info);
        }

        public FactoryToChoiceBinder<TValue, TFactory> BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return BindFactoryOf<TValue, TFactory>();
        }

        public FactoryToChoiceBinder<TValue, TFactory> BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
        {
            return BindFactoryOf<TValue, TFactory>();
        }

        public FactoryToChoiceBinder<TValue, TFactory> BindFactory<TParam1, TParam2, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TValue>
        {
            return BindFactoryOf<TValue, TFactory>();
        }

        private FactoryToChoiceBinder<TValue, TFactory> BindFactoryOf<TValue, TFactory>() where TFactory : FactoryBase<TValue>
        {
            var info = AddBinding(typeof(TFactory), typeof(TFactory));
            var binder = new FactoryToChoiceBinder<TValue, TFactory>(info);
            info.Source = BindSource.Factory;
            info.Single = true;
            info.Create = container =>
            {
                var factory = (TFactory)container.Instantiate(typeof(TFactory));
                factory.ConcreteType = binder.Concrete;
                factory.CustomFactoryType = binder.CustomFactory;
                return factory;
            };
            return binder;
        }

        internal BindInfo AddBinding(Type contract, Type concrete)
        {
            var info = new BindInfo { Concrete = concrete };
            info.Contracts.Add(contract);
            _bindings.Add(info);
            return info;
        }

        #endregion

        #region Resolving

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract), null);
        }

        public TContract Resolve<TContract>(object id)
        {
            return (TContract)Resolve(typeof(TContract), id);
        }

        public object Resolve(Type contract, object id = null)
        {
            object instance;
            if (!TryResolve(contract, id, out instance))
            {
                throw new ZenjectException("Unable to resolve type '" + contract.FullName + "'" + (id != null ? " with id '" + id + "'" : ""));
            }
            return instance;
        }

        /// <summary>
        /// Zenject's public TryResolve has no out parameter. It gives back the instance, or null
        /// when nothing matches, rather than a bool.
        /// </summary>
        public bool TryResolve(Type contract, object id, out object instance)
        {
            var matches = _bindings.Where(b => Equals(b.Id, id) && b.Contracts.Contains(contract)).ToList();
            if (matches.Count == 0)
            {
                instance = null;
                return ParentContainer != null && ParentContainer.TryResolve(contract, id, out instance);
            }
            if (matches.Count > 1)
            {
                throw new ZenjectException("Found multiple matches when only one was expected for type '" + contract.FullName + "'");
            }
            instance = GetInstance(matches[0]);
            return true;
        }

        /// <summary>Every instance this container itself (not its parents) binds to contract with no id.</summary>
        internal List<T> ResolveAllLocal<T>()
        {
            return _bindings.Where(b => b.Id == null && b.Contracts.Contains(typeof(T))).Select(GetInstance).OfType<T>().Distinct().ToList();
        }

        /// <summary>Creates every NonLazy binding and injects the instances bound with FromInstance.</summary>
        internal void FinishInstall(HashSet<object> injected)
        {
            foreach (var info in _bindings.ToArray())
            {
                if (info.Source == BindSource.Instance && info.Instance != null && !(info.Instance is DiContainer) && injected.Add(info.Instance))
                {
                    Inject(info.Instance);
                }
            }
            foreach (var info in _bindings.Where(b => b.NonLazy).ToArray())
            {
                GetInstance(info);
            }
        }

        private object GetInstance(BindInfo info)
        {
            switch (info.Source)
            {
                case BindSource.Instance:
                    return info.Instance;
                case BindSource.Resolve:
                    return Resolve(info.Concrete, null);
                case BindSource.Factory:
                    if (!info.HasCached)
                    {
                        info.Cached = info.Create(this);
                        info.HasCached = true;
                    }
                    return info.Cached;
            }
            if (!info.Single)
            {
                return Instantiate(info.Concrete);
            }
            object single;
            if (!_singletons.TryGetValue(info.Concrete, out single))
            {
                var args = new ExtraArgs(null);
                single = Construct(info.Concrete, args);
                _singletons[info.Concrete] = single;
                InjectMembers(single, args);
            }
            return single;
        }

        #endregion

        #region Injection

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        /// <summary>Creates T, filling its constructor and [Inject] members first from extraArgs (by type, in order), then from the container.</summary>
        public T Instantiate<T>(object[] extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        /// <summary>
        /// Extra arguments that no member took are dropped here without notice, whereas Zenject's
        /// Instantiate throws a ZenjectException for such unnecessary parameters.
        /// </summary>
        public object Instantiate(Type type, object[] extraArgs = null)
        {
            var args = new ExtraArgs(extraArgs);
            var instance = Construct(type, args);
            InjectMembers(instance, args);
            return instance;
        }

        /// <summary>A copy of the prefab, as Object.Instantiate makes it, with every behaviour in it injected.</summary>
        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            // The copy is injected only after Object.Instantiate returns. Zenject instead copies
            // the prefab while it is inactive, so the copy's behaviours are injected before their
            // Awake runs.
            var copy = (GameObject)UnityEngine.Object.Instantiate(prefab, parentTransform);
            foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
            return copy;
        }

        public void Inject(object injectable)
        {
            InjectMembers(injectable, new ExtraArgs(null));
        }

        private object Construct(Type type, ExtraArgs args)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Unable to instantiate abstract type '" + type.FullName + "'");
            }
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.Length == 1 ? constructors[0]
                : constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                return Activator.CreateInstance(type);
            }
            return constructor.Invoke(ResolveParameters(constructor, type, args));
        }

        private void InjectMembers(object injectable, ExtraArgs args)
        {
            var hierarchy = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }
            foreach (var type in hierarchy)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        field.SetValue(injectable, ResolveMember(field.FieldType, attribute.Id, attribute.Optional, null, args, type, field.Name));
                    }
                }
                foreach (var property in type.GetProperties(Members))
                {
                    var attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && property.CanWrite)
                    {
                        property.SetValue(injectable, ResolveMember(property.PropertyType, attribute.Id, attribute.Optional, null, args, type, property.Name));
                    }
                }
            }
            // Base classes' [Inject] methods run before derived ones; an overridden method runs once.
            var seen = new HashSet<MethodInfo>();
            var methods = new List<MethodInfo>();
            for (var i = hierarchy.Count - 1; i >= 0; i--)
            {
                foreach (var method in hierarchy[i].GetMethods(Members))
                {
                    if (seen.Add(method.GetBaseDefinition()) && method.IsDefined(typeof(InjectAttribute)))
                    {
                        methods.Add(method);
                    }
                }
            }
            foreach (var method in methods.OrderBy(m => hierarchy.IndexOf(m.DeclaringType)))
            {
                method.Invoke(injectable, ResolveParameters(method, method.DeclaringType, args));
            }
        }

        private object[] ResolveParameters(MethodBase method, Type owner, ExtraArgs args)
        {
            return method.GetParameters().Select(p =>
            {
                var attribute = p.GetCustomAttribute<InjectAttribute>();
                bool optional = (attribute != null && attribute.Optional) || p.HasDefaultValue;
                return ResolveMember(p.ParameterType, attribute?.Id, optional, p.HasDefaultValue ? p.DefaultValue : null, args, owner, p.Name);
            }).ToArray();
        }

        private object ResolveMember(Type type, object id, bool optional, object fallback, ExtraArgs args, Type owner, string member)
        {
            object value;
            if (id == null && args.TryTake(type, out value))
            {
                return value;
            }
            if (TryResolve(type, id, out value))
            {
                return value;
            }
            if (optional)
            {
                return fallback ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            throw new ZenjectException("Unable to resolve type '" + type.FullName + "'" + (id != null ? " with id '" + id + "'" : "")
                + " while injecting '" + member + "' of '" + owner.FullName + "'");
        }

        /// <summary>Extra arguments handed to Instantiate: each is used once, by the first member whose type it fits.</summary>
        private class ExtraArgs
        {
            private readonly List<object> _values;

            public ExtraArgs(object[] values)
            {
                _values = values == null ? new List<object>() : values.ToList();
            }

            public bool TryTake(Type type, out object value)
            {
                var index = _values.FindIndex(v => v == null ? !type.IsValueType : type.IsInstanceOfType(v));
                value = index < 0 ? null : _values[index];
                if (index >= 0)
                {
                    _values.RemoveAt(index);
                }
                return index >= 0;
            }
        }

        #endregion
    }
}
