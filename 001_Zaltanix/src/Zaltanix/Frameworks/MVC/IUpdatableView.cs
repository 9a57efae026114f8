/*
 * A view that redraws from a typed model; View<T> implements it.
 */
using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    public interface IUpdatableView<T>
    {
        GameObject GameObject { get; }

        void UpdateView(T model);
    }
}
