/*
 * Initialize must run before Show or FreeView, as it creates the free stack and the used list.
 * Show pops the most recently freed view, or instantiates the prefab under this object and injects
 * the copy when a container is present. It then activates the view and hands it the model.
 * FreeView ignores views this pool did not hand out.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Shows models in views taken from a pool of copies of the view prefab; a freed view is
    /// cleaned, hidden and kept for the next Show.
    /// </summary>
    public class PooledController<TModel, TView> : GenericPooledController where TView : View<TModel>
    {
        public TView prefab;

        [Inject(Optional = true)] private DiContainer _container;

        private Stack<TView> _freeViews;
        private List<TView> _usedViews;

        public override void Initialize()
        {
            if (_freeViews != null) return;

            _freeViews = new Stack<TView>();
            _usedViews = new List<TView>();
        }

        public TView Show(TModel model)
        {
            TView view;

            if (_freeViews.Count > 0)
            {
                view = _freeViews.Pop();
            }
            else
            {
                view = Instantiate(prefab, transform);

                if (_container != null)
                {
                    _container.Inject(view);
                }
            }

            _usedViews.Add(view);
            view.gameObject.SetActive(true);
            view.UpdateView(model);
            return view;
        }

        public override IView Show(IModel model)
        {
            // A model of any other type makes the cast throw.
            return Show((TModel)model);
        }

        public void FreeView(TView view)
        {
            if (!_usedViews.Remove(view)) return;

            view.Clean();
            view.gameObject.SetActive(false);
            _freeViews.Push(view);
        }

        public override void FreeAll()
        {
            // Iterates over a copy, because FreeView removes each view from _usedViews.
            foreach (TView view in _usedViews.ToArray())
            {
                FreeView(view);
            }
        }
    }
}
