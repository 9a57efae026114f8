using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Input
{
    /// <summary>
    /// A flat rectangle on the ground, Width along x and Depth along z, centred on the transform.
    /// </summary>
    public class Plane : MonoBehaviour
    {
        public float Width = 10f;
        public float Depth = 10f;

        private Vector3 _min;
        private Vector3 _max;

        public Camera RaycastCamera { get; set; }

        private void Awake()
        {
            RefreshDimensions();
        }

        public void RefreshDimensions()
        {
            var center = transform.position;
            _min = new Vector3(center.x - Width / 2f, center.y, center.z - Depth / 2f);
            _max = new Vector3(center.x + Width / 2f, center.y, center.z + Depth / 2f);
        }

        public Vector3 GetRandomPointInPlane()
        {
            return new Vector3(Random.Range(_min.x, _max.x), _min.y, Random.Range(_min.z, _max.z));
        }

        /// <summary>
        /// Where the camera ray through a screen point meets the plane's height.
        /// </summary>
        public Vector3 ConvertToPlanePoint(Vector2 screenPoint)
        {
            var camera = RaycastCamera != null ? RaycastCamera : Camera.main;
            var ray = camera.ScreenPointToRay(screenPoint);
            var distance = (transform.position.y - ray.origin.y) / ray.direction.y;
            return ray.GetPoint(distance);
        }

        public bool IsPointInsideVerticalArea(Vector3 point)
        {
            return point.z >= _min.z && point.z <= _max.z;
        }

        public Vector3 ClampPoint(Vector3 point)
        {
            return new Vector3(Mathf.Clamp(point.x, _min.x, _max.x), _min.y, Mathf.Clamp(point.z, _min.z, _max.z));
        }
    }
}
