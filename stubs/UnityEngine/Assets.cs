// Stands in for Unity's asset loading and saved settings: Resources.Load reads plain data files from 001_Zaltanix/Resources
// (a missing asset gives a blank placeholder of the asked type), TextAsset, and PlayerPrefs kept in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; _bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string text, byte[] bytes) { this.text = text; _bytes = bytes; }
        public string text { get; }
        public byte[] bytes => _bytes;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        internal static void Forget() => _loaded.Clear();

        /// <summary>Every loaded object of the type, active or not: the scenes' objects and the assets loaded so far.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.FindObjects(typeof(T), true).Concat(_loaded.Values.OfType<T>()).Cast<T>().Distinct().ToArray();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (_loaded.TryGetValue((path, type), out var found) && found != null) return found;
            var file = FindFile(path);
            Object asset;
            if (type == typeof(TextAsset))
                asset = file == null ? new TextAsset() : new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                if (file != null) JsonConvert.PopulateObject(File.ReadAllText(file), so, new JsonSerializerSettings { ContractResolver = new UnityFields() });
                asset = so;
            }
            else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                asset = Engine.Prefab(Path.GetFileName(path), type);
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            return _loaded[(path, type)] = asset;
        }

        private static string FindFile(string path)
        {
            var full = Path.Combine(Engine.ResourcesRoot, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        // Unity serializes public fields and [SerializeField] private ones; the JSON follows the same names.
        private sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = base.GetSerializableMembers(objectType);
                for (var t = objectType; t != null && t != typeof(ScriptableObject); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.IsDefined(typeof(SerializeField), true)));
                return members.Distinct().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo) { p.Readable = true; p.Writable = true; }
                return p;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                var file = Engine.PlayerPrefsPath;
                _values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                return _values;
            }
        }

        internal static void Reload() => _values = null;

        private static void Set(string key, object value) { Values[key] = value; Save(); }
        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v != null ? (T)Convert.ChangeType(v, typeof(T)) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var file = Engine.PlayerPrefsPath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(Values));
        }
    }
}
