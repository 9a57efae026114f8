// Stands in for Unity's physics: Rigidbody (moves its transform, no simulation), colliders, and Physics queries over the
// scene's active colliders; LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored here; nothing moves the body by it, while Unity's physics step
        /// moves a non-kinematic body by its velocity.
        /// </summary>
        public Vector3 velocity { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// The move lands at once here; Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual Vector3 ClosestPoint(Vector3 p) => Vector3.Max(bounds.min, Vector3.Min(bounds.max, p));

        // Slab test against the world bounds; the distance along the ray to where it enters them.
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var b = bounds;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0; return false; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = Math.Max(tmin, 0);
            return tmax >= distance;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        private float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        private Vector3 WorldCenter => transform.TransformPoint(center);
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);
        internal override Vector3 ClosestPoint(Vector3 p) { var d = p - WorldCenter; return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius; }

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            var oc = origin - WorldCenter;
            float b = Vector3.Dot(oc, direction), disc = b * b - (oc.sqrMagnitude - WorldRadius * WorldRadius);
            distance = disc < 0 ? 0 : Math.Max(0, -b - (float)Math.Sqrt(disc));
            return disc >= 0 && -b + Math.Sqrt(disc) >= 0;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        // The scene's colliders, found once a frame (and again when objects are created): queries run many times a frame.
        private static Collider[] _colliders;
        private static (int frame, int objects) _collidersAt = (-1, -1);

        internal static void Forget() => _collidersAt = (-1, -1);

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            if (_collidersAt != (Time.frameCount, Engine.Objects.Count))
            {
                _colliders = Engine.FindObjects(typeof(Collider), true).Cast<Collider>().ToArray();
                _collidersAt = (Time.frameCount, Engine.Objects.Count);
            }
            return _colliders.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !c._destroyed && c.enabled && c.gameObject.activeInHierarchy);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
            => Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            var found = OverlapSphere(position, radius, layerMask);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        /// <summary>
        /// A ray starting inside a collider hits it at distance 0 here; Unity's Raycast does not
        /// detect colliders that contain its origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Colliders(layerMask).Any(c => c.Raycast(origin, direction.normalized, out var d) && d <= maxDistance);
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // Layers the project names get the next free slots, so each name has one number for the run.
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            // Unity returns -1 for a name the project has not set up; here an unknown name is
            // added at the next index, with no cap at 31.
            if (!_names.Contains(name)) _names.Add(name);
            return _names.IndexOf(name);
        }
    }
}
