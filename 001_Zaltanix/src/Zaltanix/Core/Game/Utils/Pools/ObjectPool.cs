using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Utils.Pools
{
    /// <summary>
    /// Keeps copies of one prefab: Provide hands out a free copy (making one when none is free), last among its siblings,
    /// Free hides a copy under pooledParent for the next Provide.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField] private int _initialSize;

        public Transform pooledParent;

        [Inject(Optional = true)] private DiContainer _container;

        private List<GameObject> _free;
        private List<GameObject> _used;

        /// <summary>
        /// Makes the initial copies, so they are ready before the first Provide.
        /// </summary>
        public void Initialize()
        {
            CheckLists();

            while (_free.Count + _used.Count < _initialSize)
            {
                GameObject pooled = Create();
                pooled.SetActive(false);
                _free.Add(pooled);
            }
        }

        public GameObject Provide()
        {
            CheckLists();

            GameObject pooled;

            if (_free.Count > 0)
            {
                pooled = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
            }
            else
            {
                pooled = Create();
            }

            _used.Add(pooled);
            pooled.transform.SetAsLastSibling();
            pooled.SetActive(true);
            return pooled;
        }

        public T Provide<T>()
        {
            return Provide().GetComponent<T>();
        }

        public void Free(GameObject pooled)
        {
            CheckLists();

            if (!_used.Remove(pooled)) return;

            pooled.SetActive(false);
            pooled.transform.SetParent(Parent, false);
            _free.Add(pooled);
        }

        public void FreeAll()
        {
            CheckLists();

            foreach (GameObject pooled in _used.ToArray())
            {
                Free(pooled);
            }
        }

        /// <summary>
        /// Destroys every copy the pool made; later Provides make new ones.
        /// </summary>
        public void Dispose()
        {
            CheckLists();

            foreach (GameObject pooled in _free) Destroy(pooled);
            foreach (GameObject pooled in _used) Destroy(pooled);

            _free.Clear();
            _used.Clear();
        }

        private Transform Parent
        {
            get { return pooledParent != null ? pooledParent : transform; }
        }

        /// <summary>
        /// A pool in a scene makes its copies through the scene's container, so they are injected.
        /// </summary>
        private GameObject Create()
        {
            return _container != null ? _container.InstantiatePrefab(_prefab, Parent) : Instantiate(_prefab, Parent);
        }

        private void CheckLists()
        {
            if (_free != null) return;

            _free = new List<GameObject>();
            _used = new List<GameObject>();
        }
    }
}
