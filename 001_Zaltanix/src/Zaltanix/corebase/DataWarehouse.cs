using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
    /// <summary>
    /// Records by id, plus the ones registered whose links are not resolved yet. ResolvePending
    /// keeps the records whose links fail pending, so a later call can link them to records
    /// registered since.
    /// </summary>
    public class DataWarehouse<T> : IWarehouse<T>
    {
        private readonly Dictionary<string, T> _records = new Dictionary<string, T>();
        private readonly List<T> _pending = new List<T>();

        public T Find(string id)
        {
            T model;
            if (id != null && _records.TryGetValue(id, out model))
            {
                return model;
            }

            return default(T);
        }

        public void Register(string id, T model)
        {
            _records[id] = model;
            _pending.Add(model);
        }

        public void RegisterAndResolve(string id, T model)
        {
            _records[id] = model;
            if (!ResolveReferences(model))
            {
                _pending.Add(model);
            }
        }

        public void Remove(string id)
        {
            T model;
            if (id != null && _records.TryGetValue(id, out model))
            {
                _records.Remove(id);
                _pending.Remove(model);
            }
        }

        public void Clear()
        {
            _records.Clear();
            _pending.Clear();
        }

        public void ResolvePending()
        {
            _pending.RemoveAll(ResolveReferences);
        }

        public void ResolveAllReferences()
        {
            _pending.Clear();
            foreach (T model in _records.Values)
            {
                if (!ResolveReferences(model))
                {
                    _pending.Add(model);
                }
            }
        }

        /// <summary>
        /// Links a record to the others it names; false when one is missing.
        /// </summary>
        protected virtual bool ResolveReferences(T model)
        {
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _records.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
