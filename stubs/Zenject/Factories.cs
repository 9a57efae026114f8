// Stands in for Zenject's factories: IFactory<...> and Factory<...> (bound with DiContainer.BindFactory).
using System;

namespace Zenject
{
    public interface IFactory<TValue> { TValue Create(); }
    public interface IFactory<TParam1, TValue> { TValue Create(TParam1 param); }
    public interface IFactory<TParam1, TParam2, TValue> { TValue Create(TParam1 param1, TParam2 param2); }

    /// <summary>Creates TValue (or the type its binding names) through the container, the Create arguments handed on as extra arguments.</summary>
    public abstract class FactoryBase<TValue>
    {
        [Inject] private DiContainer _container;

        internal Type ConcreteType;
        internal Type CustomFactoryType;
        private object _customFactory;

        protected object CustomFactory
        {
            get
            {
                if (_customFactory == null && CustomFactoryType != null) _customFactory = _container.Instantiate(CustomFactoryType);
                return _customFactory;
            }
        }

        protected TValue CreateNew(params object[] args)
        {
            return (TValue)_container.Instantiate(ConcreteType ?? typeof(TValue), args);
        }
    }

    public class Factory<TValue> : FactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CustomFactory is IFactory<TValue> custom ? custom.Create() : CreateNew();
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CustomFactory is IFactory<TParam1, TValue> custom ? custom.Create(param) : CreateNew(param);
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CustomFactory is IFactory<TParam1, TParam2, TValue> custom ? custom.Create(param1, param2) : CreateNew(param1, param2);
        }
    }
}
