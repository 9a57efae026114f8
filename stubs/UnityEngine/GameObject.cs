// Stands in for UnityEngine.GameObject: a named holder of components in the scene's hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal string _name;
        internal bool _activeSelf = true;
        internal bool _dontDestroy;
        internal int _scene;
        internal bool _isAsset;
        // A copy of an object the scene built (not an asset): its prefab is wired as the scene wires it.
        internal bool _sceneCopy;
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            _name = name;
            Engine.Register(this);
            _transform = new Transform();
            Attach(_transform);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Wake(this);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(Transform)) return _transform;
            if ((type == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) && !(_transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.TakeOver(_transform);
                _components[_components.IndexOf(_transform)] = rt;
                rt._gameObject = this;
                _transform = rt;
                if (type == typeof(RectTransform)) return rt;
            }
            else if (type == typeof(RectTransform)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)Engine.InChildren(this, typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        internal Component GetComponentInParent(Type type) { for (var t = _transform; t != null; t = t._parent) { var c = t.gameObject.GetComponent(type); if (c != null) return c; } return null; }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = Engine.Objects.FirstOrDefault(g => g._transform._parent == null && g._name == parts[0] && g.activeInHierarchy);
                var t = root?._transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return Engine.Objects.FirstOrDefault(g => g._name == name && g.activeInHierarchy);
        }

    }

}
