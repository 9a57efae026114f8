// Stands in for Zenject's fluent binding API (Bind/BindAllInterfacesAndSelf/BindFactory chains).
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindSource { New, Instance, Resolve, Factory }

    internal class BindInfo
    {
        public readonly List<Type> Contracts = new List<Type>();
        public object Id;
        public Type Concrete;
        public BindSource Source;
        public object Instance;
        public bool Single;
        public bool NonLazy;
        public Func<DiContainer, object> Create;
        public object Cached;
        public bool HasCached;
    }

    public class ConcreteIdBinder<TContract>
    {
        internal readonly BindInfo Info;

        internal ConcreteIdBinder(BindInfo info) { Info = info; }

        public ConcreteIdBinder<TContract> WithId(object id) { Info.Id = id; return this; }

        public ConcreteIdBinder<TContract> To<TConcrete>() where TConcrete : TContract { Info.Concrete = typeof(TConcrete); return this; }

        /// <summary>Hands out whatever the container resolves for the concrete type (no id).</summary>
        public ConcreteIdBinder<TContract> FromResolve() { Info.Source = BindSource.Resolve; return this; }

        public ConcreteIdBinder<TContract> FromInstance(TContract instance)
        {
            Info.Source = BindSource.Instance;
            Info.Instance = instance;
            return this;
        }

        /// <summary>One instance per concrete type, shared by every AsSingle binding to that type.</summary>
        public ConcreteIdBinder<TContract> AsSingle() { Info.Single = true; return this; }

        /// <summary>Created when the context finishes installing rather than when first asked for.</summary>
        public void NonLazy() { Info.NonLazy = true; }
    }

    public class FactoryToChoiceBinder<TValue, TFactory> where TFactory : FactoryBase<TValue>
    {
        internal Type Concrete;
        internal Type CustomFactory;
        internal readonly BindInfo Info;

        internal FactoryToChoiceBinder(BindInfo info) { Info = info; }

        public FactoryToChoiceBinder<TValue, TFactory> To<TConcrete>() where TConcrete : TValue { Concrete = typeof(TConcrete); return this; }

        /// <summary>Create hands its arguments to a TCustom IFactory made by the container.</summary>
        public FactoryToChoiceBinder<TValue, TFactory> FromFactory<TCustom>() { CustomFactory = typeof(TCustom); return this; }

        public void NonLazy() { Info.NonLazy = true; }
    }
}
