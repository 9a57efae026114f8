using System;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>
    /// Colours set in the editor under a key, such as a rarity name.
    /// </summary>
    public class ColorLibrary : ScriptableObject, IColorLibrary
    {
        [Serializable]
        public class AssociatedColor
        {
            public string key;
            public Color color = Color.white;
        }

        public AssociatedColor[] colors = new AssociatedColor[0];

        /// <summary>
        /// White for a key with no colour.
        /// </summary>
        public Color GetAssociatedColor(string key)
        {
            foreach (AssociatedColor associated in colors)
            {
                if (associated.key == key) return associated.color;
            }

            return Color.white;
        }

        /// <summary>
        /// As "#RRGGBB", for rich text.
        /// </summary>
        public string GetAssociatedColorHexFormat(string key)
        {
            Color color = GetAssociatedColor(key);
            return string.Format("#{0:X2}{1:X2}{2:X2}", Mathf.RoundToInt(color.r * 255), Mathf.RoundToInt(color.g * 255), Mathf.RoundToInt(color.b * 255));
        }
    }
}
