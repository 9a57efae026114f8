using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// A store of built records keyed by id. Invariant in T, since Register takes a T.
    /// </summary>
    public interface IWarehouse<T> : IEnumerable<T>
    {
        T Find(string id);
        void Register(string id, T model);
        void Clear();
        void ResolveAllReferences();
    }
}
