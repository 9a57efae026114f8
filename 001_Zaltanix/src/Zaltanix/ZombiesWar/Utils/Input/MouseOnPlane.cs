/*
 * Follows the pointer over a Plane and shows or hides the area view and the mouse indicator on it.
 * Initialize refreshes the plane's bounds and hides both views once. Each Tick refreshes the
 * bounds and, only while enabled, projects the mouse onto the plane into PointOnPlane. Indicator
 * positions go through the plane's clamp, so they land inside its rectangle at its height.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Input
{
    /// <summary>
    /// A faction's spawn area (or the whole field): follows the pointer over its Plane, keeps
    /// spawn points inside it and shows the area and a mouse indicator while a card is dragged.
    /// </summary>
    public class MouseOnPlane : MonoBehaviour, IMouseOnPlane
    {
        [SerializeField] private Plane _plane;
        [SerializeField] private GameObject _areaView;
        [SerializeField] private GameObject _mouseIndicator;

        private bool _isEnabled;

        public Plane Plane => _plane;

        public Vector3 PointOnPlane { get; private set; }

        public Camera RaycastCamera
        {
            // Only settable; while it is unset, the plane casts its rays from Camera.main.
            set { _plane.RaycastCamera = value; }
        }

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized) return;
            _plane.RefreshDimensions();
            HideArea();
            HideMouseIndicator();
            IsInitialized = true;
        }

        public void Tick(double networkTime, float deltaTime)
        {
            // Bounds refresh even when disabled, so a moved plane is tracked; PointOnPlane keeps
            // its last value until the component is enabled again.
            _plane.RefreshDimensions();
            if (!_isEnabled) return;
            PointOnPlane = _plane.ConvertToPlanePoint(UnityEngine.Input.mousePosition);
        }

        public void RefreshMouseIndicator(bool showMouseIndicator, GameObject mouseIndicator, Vector3 position)
        {
            // Moves the indicator passed in, not this component's own one.
            mouseIndicator.SetActive(showMouseIndicator);
            mouseIndicator.transform.position = ConvertToPointInside(position);
        }

        public Vector3 ConvertToPointInside(Vector3 planePosition)
        {
            return _plane.ClampPoint(planePosition);
        }

        public void Enable()
        {
            _isEnabled = true;
        }

        public void Disable()
        {
            _isEnabled = false;
            HideArea();
            HideMouseIndicator();
        }

        public void ShowArea()
        {
            _areaView.SetActive(true);
        }

        public void HideArea()
        {
            _areaView.SetActive(false);
        }

        public void ShowMouseIndicator(float size)
        {
            _mouseIndicator.transform.localScale = Vector3.one * size;
            _mouseIndicator.SetActive(true);
            // Placed at the point from the last enabled Tick, clamped inside the plane.
            _mouseIndicator.transform.position = ConvertToPointInside(PointOnPlane);
        }

        public void HideMouseIndicator()
        {
            _mouseIndicator.SetActive(false);
        }
    }
}
