using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A view whatever its model type, as pooled controllers hand it out.
    /// </summary>
    public interface IView
    {
        GameObject GameObject { get; }

        void Clean();
    }
}
