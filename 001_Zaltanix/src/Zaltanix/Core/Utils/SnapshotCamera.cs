/*
 * Renders into a downsized render texture for a set time on request. Awake sizes the texture to
 * the screen divided by resolutionDownsampling, binds it to the Camera and disables the camera.
 * TakeSnapshot enables the camera and restarts the timer, and Update disables it again once
 * exposureTime has passed.
 */
using UnityEngine;

namespace Zaltanix.Core.Utils
{
    [RequireComponent(typeof(Camera))]
    public class SnapshotCamera : MonoBehaviour
    {
        // Downsampling proportion for final result relative to screen size.
        [Range(1, 5)]
        public int resolutionDownsampling;
        // Exposure time in seconds for the camera.
        public float exposureTime;

        private Camera _camera;
        private float _elapsedTime = 0.0f;
        private bool _isOpen = false;
        private bool _isInitialized = false;

        public RenderTexture targetTexture;

        public void TakeSnapshot()
        {
            _camera.enabled = true;
            _elapsedTime = 0.0f;
            _isOpen = true;
        }

        void Awake()
        {
            // The flag keeps the texture sizing and camera setup from running twice.
            if (_isInitialized)
            {
                return;
            }

            // Calculate resulting render texture size.
            targetTexture.width = Mathf.RoundToInt((float)Screen.width / resolutionDownsampling);
            targetTexture.height = Mathf.RoundToInt((float)Screen.height / resolutionDownsampling);

            // Initialize camera.
            _camera = GetComponent<Camera>();
            _camera.enabled = false;

            // Assign target texture as the camera's target.
            _camera.targetTexture = targetTexture;

            _isInitialized = true;
        }

        void Update()
        {
            if (!_isOpen) return;

            // The time check runs before deltaTime is added, so with an exposureTime of zero the
            // camera is turned off on the first Update after TakeSnapshot.
            if (_elapsedTime >= exposureTime)
            {
                _camera.enabled = false;
                _isOpen = false;
            }
            else
            {
                _elapsedTime += Time.deltaTime;
            }
        }
    }
}
