// Stands in for UniRx's ReactiveProperty: a value that tells its subscribers each new value, and the current one when they subscribe.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's ReactiveProperty, this is not an IObservable&lt;T&gt;: subscribers are plain
    /// callbacks, with no operators, errors, completion or Dispose on the property itself.
    /// </summary>
    public class ReactiveProperty<T>
    {
        private readonly List<Action<T>> _observers = new List<Action<T>>();
        private T _value;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) { _value = initialValue; }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                foreach (var observer in _observers.ToArray()) observer(value);
            }
        }

        public IDisposable Subscribe(Action<T> onNext)
        {
            _observers.Add(onNext);
            onNext(_value);
            return new Subscription(() => _observers.Remove(onNext));
        }

        private sealed class Subscription : IDisposable
        {
            private Action _dispose;

            public Subscription(Action dispose) { _dispose = dispose; }

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }

    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }

        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }
}
