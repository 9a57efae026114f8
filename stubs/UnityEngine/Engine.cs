// The stand-in's own driver for Unity's host loop (not a Unity API): objects' lifecycle, the frame loop, scenes, placeholders and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation { public MonoBehaviour Owner; public string Method; public double At; public float Repeat; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        private static readonly List<(Object obj, double at)> _destroys = new List<(Object, double)>();
        private static readonly List<GameObject> _pendingWake = new List<GameObject>(), _pendingFill = new List<GameObject>();
        private static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int _deferDepth;
        private static int _activeScene = -1;
        private static (int index, bool additive)? _sceneToLoad;
        private static readonly HashSet<int> _loadedScenes = new HashSet<int>();
        private static int _newObjectsScene = -1;
        internal static Scene ActiveScene => new Scene(_activeScene < 0 ? "" : _scenes[_activeScene].name);

        /// <summary>Destroys every object (DontDestroyOnLoad ones too), forgets which scene is loaded, and sets time and frame count back to 0.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(g => g._transform._parent == null).ToArray()) DestroyNow(go);
            Objects.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); _destroys.Clear(); _pendingWake.Clear(); _pendingFill.Clear();
            _deferDepth = 0; _activeScene = -1; _sceneToLoad = null; _loadedScenes.Clear(); _newObjectsScene = -1;
            Time._time = Time._realtime = 0;
            Time.frameCount = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Input.ResetAll();
            Physics.Forget();
        }

        /// <summary>Runs one frame of deltaTime seconds: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, the frame's Destroys; then time advances.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            _stepping = true;
            try { Frame(); } finally { _stepping = false; }
            if (_sceneToLoad.HasValue) { var load = _sceneToLoad.Value; _sceneToLoad = null; LoadSceneNow(load.index, load.additive); }
            // Time._realtime moves by the unscaled step length passed in, not by the machine's
            // clock as Unity's realtime values do.
            Time._time += Time.deltaTime; Time._realtime += deltaTime;
            Time.frameCount++;
            Input.EndFrame();
        }

        private static void Frame()
        {
            foreach (var mb in Live()) if (!mb._started) { mb._started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, whereas Unity calls it
            // once per fixed timestep, so zero or several times in a frame.
            foreach (var mb in Live()) if (mb._started) Call(mb, "FixedUpdate");
            foreach (var mb in Live()) if (mb._started) Call(mb, "Update");
            ResumeCoroutines(false);
            foreach (var inv in Invokes.Where(i => Time._time >= i.At).ToArray())
            {
                if (inv.Repeat > 0) inv.At += inv.Repeat; else Invokes.Remove(inv);
                if (inv.Owner != null) Call(inv.Owner, inv.Method);
            }
            foreach (var mb in Live()) if (mb._started) Call(mb, "LateUpdate");
            ResumeCoroutines(true);
            foreach (var d in _destroys.Where(d => d.at <= Time._time).ToArray()) { _destroys.Remove(d); DestroyNow(d.obj); }
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        private static MonoBehaviour[] Live() => Behaviours.Where(b => b._live && !b._destroyed).ToArray();

        #region Assets

        private static string _resourcesRoot, _playerPrefsPath;

        /// <summary>The folder Resources.Load reads: 001_Zaltanix/Resources, found walking up from the running assembly.</summary>
        public static string ResourcesRoot
        {
            get
            {
                if (_resourcesRoot != null) return _resourcesRoot;
                for (var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (System.IO.Directory.Exists(System.IO.Path.Combine(dir.FullName, "001_Zaltanix")))
                        return _resourcesRoot = System.IO.Path.Combine(dir.FullName, "001_Zaltanix", "Resources");
                return _resourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            }
            set { _resourcesRoot = value; Resources.Forget(); }
        }

        /// <summary>The file PlayerPrefs are kept in.</summary>
        public static string PlayerPrefsPath
        {
            // PlayerPrefs live in a JSON file under the temp folder rather than the per-platform
            // store Unity uses, such as the registry or a plist.
            get { return _playerPrefsPath ?? (_playerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Zaltanix", "playerprefs.json")); }
            set { _playerPrefsPath = value; PlayerPrefs.Reload(); }
        }

        private static bool _buildingAsset;

        /// <summary>A prefab asset: a GameObject outside the scene (no lifecycle, not found by Find), its fields filled, to Instantiate.</summary>
        internal static GameObject Prefab(string name, Type type)
        {
            _buildingAsset = true;
            try
            {
                var go = new GameObject(name);
                if (OnCanvas(type)) go.AddComponent<RectTransform>();
                if (type != typeof(Object) && type != typeof(GameObject)) go.AddComponent(type);
                Fill(go, 1);
                return go;
            }
            finally { _buildingAsset = false; }
        }

        #endregion

        #region Input

        public static void SetMousePosition(Vector3 position) => Input._mousePosition = position;
        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);

        #endregion

        #region Scenes

        /// <summary>Registers a scene: build creates its objects. The build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = _scenes.FindIndex(s => s.name == name);
            if (i >= 0) _scenes[i] = (name, build); else _scenes.Add((name, build));
        }

        internal static int SceneIndex(string name) => _scenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));

        internal static void LoadScene(int index, bool additive = false)
        {
            if (index < 0 || index >= _scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            if (_stepping) _sceneToLoad = (index, additive); else LoadSceneNow(index, additive);
        }

        /// <summary>Destroys the root objects of a loaded scene (not the DontDestroyOnLoad ones); false if it isn't loaded.</summary>
        internal static bool UnloadScene(int index)
        {
            if (!_loadedScenes.Remove(index)) return false;
            foreach (var go in Objects.Where(g => g._transform._parent == null && !g._dontDestroy && g._scene == index).ToArray()) DestroyNow(go);
            return true;
        }

        private static bool _stepping;

        private static void LoadSceneNow(int index, bool additive)
        {
            if (!additive)
            {
                foreach (var go in Objects.Where(g => g._transform._parent == null && !g._dontDestroy).ToArray()) DestroyNow(go);
                _loadedScenes.Clear();
                _activeScene = index;
            }
            _loadedScenes.Add(index);
            _newObjectsScene = index;
            try { Defer(_scenes[index].build); } finally { _newObjectsScene = _activeScene; }
        }

        #endregion

        #region Lifecycle

        internal static void Register(GameObject go) { if (_buildingAsset) go._isAsset = true; else { go._scene = _newObjectsScene; Objects.Add(go); } }

        /// <summary>Runs build with Awake/OnEnable of the objects it creates held back until it returns, then run in creation order.</summary>
        internal static void Defer(Action build)
        {
            _deferDepth++;
            try
            {
                build();
                if (_deferDepth == 1)
                    for (int i = 0; i < _pendingFill.Count; i++) Fill(_pendingFill[i], 2);
            }
            finally
            {
                if (_deferDepth == 1) _pendingFill.Clear();
                if (--_deferDepth == 0)
                {
                    var pending = _pendingWake.ToArray();
                    _pendingWake.Clear();
                    foreach (var go in pending) Wake(go);
                }
            }
        }

        /// <summary>Brings the behaviours of go and its children in line with their active/enabled state: Awake, OnEnable, OnDisable.</summary>
        internal static void Wake(GameObject go)
        {
            if (go == null || go._isAsset) return;
            // While a build or Instantiate is running, even nested, Awake and OnEnable of any
            // object woken are held until the outermost Defer ends; Unity calls Awake on an
            // instantiated object before Instantiate returns, even when called from inside another
            // Awake.
            if (_deferDepth > 0) { if (!_pendingWake.Contains(go)) _pendingWake.Add(go); return; }
            foreach (var c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                if (go.activeInHierarchy && !mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
                bool active = go.activeInHierarchy;
                bool want = active && mb._enabled && mb._awoken && !mb._destroyed;
                if (want && !mb._live) { mb._live = true; Call(mb, "OnEnable"); }
                else if (!want && mb._live) { mb._live = false; Call(mb, "OnDisable"); }
                if (!active) StopCoroutines(mb, r => true);
            }
            foreach (Transform child in go._transform) Wake(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add((obj, Time._time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go._transform) DestroyNow(child.gameObject);
                foreach (var c in go._components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go._transform._parent?._children.Remove(go._transform);
                go._transform._parent = null;
                go._transform._destroyed = true;
                go._destroyed = true;
                Objects.Remove(go);
                _pendingWake.Remove(go);
                return;
            }
            if (obj is Transform t) { DestroyNow(t.gameObject); return; }
            if (obj is MonoBehaviour mb)
            {
                if (mb._live) { mb._live = false; Call(mb, "OnDisable"); }
                if (mb._awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, r => true);
                Invokes.RemoveAll(i => i.Owner == mb);
                Behaviours.Remove(mb);
            }
            else if (obj is ScriptableObject) Call(obj, "OnDestroy");
            obj._destroyed = true;
            (obj as Component)?._gameObject?._components.Remove((Component)obj);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in Objects.ToArray())
            {
                if (go._destroyed || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (var c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in go._transform)
                foreach (var c in InChildren(child.gameObject, type, includeInactive)) yield return c;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (_methods.TryGetValue((type, name, argCount), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return _methods[(type, name, argCount)] = m;
        }

        /// <summary>Calls a message method (Awake, Update, ...) if the object's class has one; exceptions are logged, as Unity does.</summary>
        internal static void Call(Object target, string method)
        {
            var m = FindMethod(target.GetType(), method, 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, null);
                // Any message method that returns an IEnumerator becomes a coroutine here, Update
                // included; Unity accepts this for Start and some event messages, not for Update
                // or LateUpdate.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _method = method };
            c._stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in Coroutines.Where(c => c._owner == owner && which(c)).ToArray()) { c._done = true; Coroutines.Remove(c); }
        }

        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0) { c._done = true; Coroutines.Remove(c); return; }
                var e = c._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c._done = true; Coroutines.Remove(c); return; }
                if (c._done) return;
                if (!more) { c._stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { c._stack.Push(nested); continue; }
                c._wait = y;
                c._waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c._resumeAt = Time._time + w._seconds;
                return;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c._done || c._owner == null || !c._owner.gameObject.activeInHierarchy) continue;
                var w = c._wait;
                // WaitForEndOfFrame resumes right after LateUpdate, since this stub renders
                // nothing between the two.
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is Coroutine sub ? sub._done
                    : w is WaitForEndOfFrame ? false
                    : c._waitFrame < Time.frameCount && (!(w is WaitForSeconds) || Time._time >= c._resumeAt - 1e-6);
                if (ready) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            Invokes.Add(new Invocation { Owner = owner, Method = method, At = Time._time + time, Repeat = repeat });
        }

        #endregion

        #region Instantiate and placeholders

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var go = (GameObject)Clone(comp.gameObject, parent, worldPositionStays);
                return go._components[comp.gameObject._components.IndexOf(comp)];
            }
            if (!(original is GameObject src))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject result = null;
            Defer(() =>
            {
                var map = new Dictionary<object, object>();
                result = CloneTree(src, map);
                result._name = src._name + "(Clone)";
                foreach (var pair in map.ToArray()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) result._transform.SetParent(parent, worldPositionStays);
                _pendingFill.Add(result);
            });
            return result;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src._name) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            go._sceneCopy = !src._isAsset;
            map[src] = go;
            foreach (var c in src._components)
            {
                var copy = c is Transform ? go.AddComponent(c.GetType()) : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src._transform) CloneTree(child.gameObject, map)._transform.SetParent(go._transform, false);
            return go;
        }

        private static readonly HashSet<Type> _engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>Copies what Unity would serialize: the game's public and [SerializeField] fields, the stand-in components' own state; references inside the copied tree point at the copies.</summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (_engineBases.Contains(t) || t == typeof(ScriptableObject)) continue;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
            if (from is Transform ft && to is Transform tt) { tt._localPosition = ft._localPosition; tt._localRotation = ft._localRotation; tt._localScale = ft._localScale; }
            if (from is Behaviour fb && to is Behaviour tb) tb._enabled = fb._enabled;
        }

        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object || depth > 7) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            var type = v.GetType();
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // A reference to a class without [Serializable] is returned as is, so original and
            // clone share it, and delegates are shared the same way; Unity does not serialize such
            // fields, so its clone would keep its own initial value instead.
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return v;
            var o = Activator.CreateInstance(type, true);
            foreach (var f in AllFields(type)) if (IsSerialized(f) || type.Assembly == typeof(Object).Assembly) f.SetValue(o, CopyValue(f.GetValue(v), map, depth + 1));
            return o;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        /// <summary>Creates a GameObject holding T as a scene would, its serialized object fields filled.</summary>
        public static T CreateSceneObject<T>(string name = null) where T : Component => (T)CreateSceneObject(typeof(T), name);

        public static Component CreateSceneObject(Type type, string name = null)
        {
            Component c = null;
            Defer(() =>
            {
                var go = new GameObject(name ?? type.Name);
                if (OnCanvas(type)) go.AddComponent<RectTransform>();
                c = go.AddComponent(type);
                _pendingFill.Add(go);
            });
            return c;
        }

        // A script that holds UI parts is itself on a UI object, so its object gets a RectTransform, as under a Canvas.
        private static bool OnCanvas(Type type) => AllFields(type).Any(f =>
        {
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            return t == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(t);
        });

        /// <summary>Fills the null serialized fields of Unity object types of go's game components: an object of that type the scene already holds, else a blank placeholder.</summary>
        internal static void Fill(GameObject go, int depth)
        {
            // Unity leaves an unassigned object field null; this stub instead gives it a matching
            // scene object or a new blank one (a new child GameObject for components), and also
            // rebuilds a serializable struct that still equals its default.
            if (depth < 0) return;
            foreach (var c in go._components.ToArray())
            {
                if (c.GetType().Assembly == typeof(Object).Assembly) continue;
                foreach (var f in AllFields(c.GetType()).Where(IsSerialized))
                    if (f.GetValue(c) == null || (SerializableStruct(f.FieldType) && f.GetValue(c).Equals(Activator.CreateInstance(f.FieldType))))
                        f.SetValue(c, typeof(Object).IsAssignableFrom(f.FieldType) ? Placeholder(f.FieldType, f.Name, c, depth) : Blank(f.FieldType, 0, c));
            }
            foreach (Transform child in go._transform) Fill(child.gameObject, depth);
        }

        // A game's own [Serializable] struct, which Unity's serializer fills as it fills a serializable class.
        private static bool SerializableStruct(Type type) => type.IsValueType && !type.IsPrimitive && !type.IsEnum
            && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly && type.Assembly != typeof(object).Assembly;

        /// <summary>What Unity's serializer gives a field it holds no value for: "", an empty array or list, a new serializable object.</summary>
        private static object Blank(Type type, int depth, Component owner = null)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (depth > 7 || (!type.IsClass && !SerializableStruct(type)) || type.IsAbstract || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly) return null;
            if (type.IsClass && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = Activator.CreateInstance(type, true);
            foreach (var f in AllFields(type).Where(IsSerialized))
                if (f.GetValue(o) == null)
                    // Scene parts a serializable object holds (a slider, a label) hang on the component that holds it.
                    f.SetValue(o, !typeof(Object).IsAssignableFrom(f.FieldType) ? Blank(f.FieldType, depth + 1, owner)
                        : owner != null ? Placeholder(f.FieldType, f.Name, owner, 0) : null);
            return o;
        }

        private static bool Holds(Component owner, Object part) => AllFields(owner.GetType()).Any(f => ReferenceEquals(f.GetValue(owner), part));

        private static Object Placeholder(Type type, string name, Component owner, int depth)
        {
            var holder = owner.gameObject;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A part of the holder (a label, an image, an animator...) is its own component of that type or a new child;
                // a scene-wide object (a camera, the game's controllers) is the scene's own one where it has one.
                bool part = type.Assembly == typeof(Object).Assembly && type != typeof(Camera) && type != typeof(Canvas) && type != typeof(EventSystems.EventSystem);
                // A copy of a prefab the scene built holds the game's scripts its prefab holds: its own, else none.
                if (holder._sceneCopy && type.Assembly != typeof(Object).Assembly) return InChildren(holder, type, true).FirstOrDefault(o => o != owner);
                if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
                {
                    // A part that another of the owner's fields already holds is not given twice.
                    var own = part ? holder.GetComponents(type).FirstOrDefault(o => o != owner && !Holds(owner, o))
                        : InChildren(holder, type, true).FirstOrDefault(o => o != owner && !Holds(owner, o)) ?? FindObjects(type, false).FirstOrDefault(o => o != owner);
                    if (own != null) return own;
                }
                if (type.IsAbstract || type.IsInterface) return null;
                var go = new GameObject(name);
                if (holder._transform is RectTransform || OnCanvas(type)) go.AddComponent<RectTransform>();
                go._transform.SetParent(holder._transform, false);
                if (type == typeof(GameObject)) return go;
                var c = go.AddComponent(type);
                Fill(go, depth - 1);
                return c;
            }
            if (type.IsAbstract) return null;
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        #endregion
    }
}
