/*
 * Reuses prefab instances kept per type string. Initialize builds the prefab table and an empty
 * free stack for each type; Provide pops a freed instance or instantiates one through the Zenject
 * container, and records it as used with its type; Free pushes a recorded instance back, inactive
 * and under the pool. Initialize must run before the other methods, since they read the tables it
 * creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Data
{
    /// <summary>
    /// Keeps copies of several prefabs, each under a type name.
    /// </summary>
    public class PoolByType : MonoBehaviour
    {
        [Serializable]
        public class PrefabByType
        {
            public string type;
            public GameObject prefab;
        }

        [SerializeField] private PrefabByType[] _prefabs;
        [Inject] private DiContainer _container;

        private Dictionary<string, GameObject> _prefabsByType;
        private Dictionary<string, Stack<GameObject>> _free;
        private Dictionary<GameObject, string> _used;

        public void Initialize()
        {
            // Repeat calls return here, so tables and stacks that already hold instances are not
            // replaced.
            if (_prefabsByType != null) return;

            _prefabsByType = new Dictionary<string, GameObject>();
            _free = new Dictionary<string, Stack<GameObject>>();
            _used = new Dictionary<GameObject, string>();

            foreach (PrefabByType entry in _prefabs)
            {
                // With two entries of the same type, the later prefab is kept.
                _prefabsByType[entry.type] = entry.prefab;
                _free[entry.type] = new Stack<GameObject>();
            }
        }

        /// <summary>
        /// Returns null for a type with no prefab.
        /// </summary>
        public GameObject Provide(string type, bool active = true)
        {
            GameObject prefab;

            if (!_prefabsByType.TryGetValue(type, out prefab)) return null;

            Stack<GameObject> free = _free[type];
            // Instantiating through the container injects the new instance's dependencies, and it
            // starts as a child of the pool.
            GameObject pooled = free.Count > 0 ? free.Pop() : _container.InstantiatePrefab(prefab, transform);

            _used[pooled] = type;
            pooled.SetActive(active);
            return pooled;
        }

        public void Free(GameObject pooled)
        {
            string type;

            // Objects this pool did not provide, or has already taken back, are ignored.
            if (!_used.TryGetValue(pooled, out type)) return;

            _used.Remove(pooled);
            pooled.SetActive(false);
            // Passing false keeps the object's local position, rotation and scale as it moves
            // under the pool.
            pooled.transform.SetParent(transform, false);
            _free[type].Push(pooled);
        }

        /// <summary>
        /// Destroys every copy the pool made; later Provides make new ones.
        /// </summary>
        public void Dispose()
        {
            foreach (Stack<GameObject> free in _free.Values)
            {
                foreach (GameObject pooled in free) Destroy(pooled);
                free.Clear();
            }

            foreach (GameObject pooled in _used.Keys) Destroy(pooled);
            _used.Clear();
        }
    }
}
