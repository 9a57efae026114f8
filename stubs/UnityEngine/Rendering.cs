// Stands in for Unity's rendering parts: Camera (world to screen conversion), renderers, materials, textures, sprites,
// Canvas/CanvasGroup, TextMesh and Gizmos. Nothing is drawn: they hold what the code sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        private float? _aspect;
        public float aspect { get { return _aspect ?? (float)pixelWidth / pixelHeight; } set { _aspect = value; } }
        private int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        private Vector2 HalfExtents(float z)
        {
            float half = z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(half * aspect, half);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = HalfExtents(local.z);
            return new Vector3(0.5f + 0.5f * local.x / h.x, 0.5f + 0.5f * local.y / h.y, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var h = HalfExtents(1f);
            var local = new Vector3((p.x / pixelWidth - 0.5f) * 2f * h.x, (p.y / pixelHeight - 0.5f) * 2f * h.y, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }


    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Material(Material source) { name = source.name; foreach (var p in source._values) _values[p.Key] = p.Value; }
        internal Material() { }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => _values.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => _values[name] = value;
        public float GetFloat(string name) => _values.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetInt(string name, int value) => _values[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
    }

    public class Renderer : Component
    {
        private Material _material;
        private bool _instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Here isVisible is true whenever the renderer is enabled and its object is active;
        /// Unity's is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get { return _material; } set { _material = value; _instanced = false; } }

        // Reading material gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get { if (!_instanced) { _material = _material == null ? new Material() : new Material(_material); _instanced = true; } return _material; }
            set { _material = value; _instanced = true; }
        }

        /// <summary>
        /// These bounds are a box at the transform's position sized by lossyScale, ignoring
        /// rotation and mesh; Unity's bounds enclose the rendered geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        private RenderTexture() : this(256, 256, 24) { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite reports a fixed 100 by 100 rect here; in Unity, rect is the sprite's actual
        /// region in its texture.
        /// </summary>
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        internal Canvas rootCanvas { get { var c = this; for (var p = transform.parent; p != null; p = p.parent) c = p.GetComponent<Canvas>() ?? c; return c; } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Both draw methods do nothing here; Unity draws these shapes in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
