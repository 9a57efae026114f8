using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Shows one model. UpdateView keeps the model and shows it; Clean lets go of it before the
    /// view is reused.
    /// </summary>
    public abstract class View<T> : MonoBehaviour, IView, IUpdatableView<T>
    {
        public T Model { get; private set; }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        public void UpdateView(T model)
        {
            Model = model;
            Show(model);
        }

        protected abstract void Show(T model);

        public virtual void Clean()
        {
            Model = default(T);
        }
    }
}
