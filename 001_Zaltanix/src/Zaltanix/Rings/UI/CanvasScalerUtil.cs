/*
 * Sets the canvas scaler's width/height match once, in Awake, from the screen aspect relative to
 * 16:9. Wider screens move toward 1 and reach it at 37:18. Narrower screens move only up to 0.15
 * at 4:3. At exactly 16:9 the serialized value is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	public class CanvasScalerUtil : MonoBehaviour  
	{
		[SerializeField] private CanvasScaler canvasScaler;

		void Awake () 
		{
			float ratio = (float)Screen.width / Screen.height;
			float refResRatio = 16f / 9f;
			float iPhoneX = 37f / 18f;
			float iPad = 4f / 3; 

			if (ratio > refResRatio)
			{
				float maxDifFromRef = iPhoneX - refResRatio;
				float currentDifFromRef = ratio - refResRatio;
				canvasScaler.matchWidthOrHeight = currentDifFromRef / maxDifFromRef;
			}

			if (ratio < refResRatio)
			{
				float maxDifFromRef = refResRatio - iPad;
				float currentDifFromRef = refResRatio - ratio;
				// Example: an aspect of 1.5 gives (1.778 - 1.5) / (1.778 - 1.333) * 0.15 ≈ 0.094.
				canvasScaler.matchWidthOrHeight = currentDifFromRef / maxDifFromRef * 0.15f;
			}
		}                                
	}
}
