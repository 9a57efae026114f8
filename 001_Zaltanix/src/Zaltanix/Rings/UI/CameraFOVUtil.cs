/*
 * Sets the attached camera's vertical field of view once, in Awake. It interpolates from iPadFOV
 * at a 4:3 aspect to iPhoneXFOV at a 37:18 aspect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	public class CameraFOVUtil : MonoBehaviour 
	{
		private Camera _camera;		
		[SerializeField] private float iPadFOV = 46; 
		[SerializeField] private float iPhoneXFOV = 35;

		void Awake () 
		{
			_camera = GetComponent<Camera>();
	
			if (_camera != null)
			{
				float iPhoneXAR = 37f / 18f;
				float iPadAR = 4f/3; 
				float orthoDif = _camera.aspect - iPadAR;
				float orthoRange = iPhoneXAR - iPadAR;
				// Example with the defaults: a 16:9 aspect gives scale 0.444/0.722 ≈ 0.615 and a
				// FOV of about 39.2. Mathf.Lerp clamps scale, so aspects outside the range keep
				// the end values.
				float scale =  orthoDif/ orthoRange;
				_camera.fieldOfView = Mathf.Lerp(iPadFOV, iPhoneXFOV, scale);
			}
		}              
	}
}
