using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A pooled controller whatever its model and view types, so scenes can list them together.
    /// </summary>
    public abstract class GenericPooledController : MonoBehaviour
    {
        public abstract void Initialize();

        public abstract IView Show(IModel model);

        public abstract void FreeAll();
    }
}
