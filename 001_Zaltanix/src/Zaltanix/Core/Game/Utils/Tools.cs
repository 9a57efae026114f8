/*
 * Parses hex colour strings at two digits per channel, each scaled to 0–1; "FF8000" gives red 1,
 * green about 0.5, blue 0 and alpha 1.
 */
using System.Globalization;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class Tools
    {
        /// <summary>
        /// "RRGGBB" or "RRGGBBAA", without a leading "#".
        /// </summary>
        public static Color HexToRGB(string hex)
        {
            float r = Channel(hex, 0);
            float g = Channel(hex, 2);
            float b = Channel(hex, 4);
            // Strings shorter than eight characters come out opaque.
            float a = hex.Length >= 8 ? Channel(hex, 6) : 1f;
            return new Color(r, g, b, a);
        }

        private static float Channel(string hex, int start)
        {
            return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
        }
    }
}
