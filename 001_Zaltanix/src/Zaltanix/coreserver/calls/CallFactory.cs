using Zenject;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Builds a call of any type through the container, so its settings and fields are injected.
    /// </summary>
    public class CallFactory
    {
        [Inject] private DiContainer _container;

        public T Create<T>() where T : CallBase
        {
            return _container.Instantiate<T>();
        }
    }
}
