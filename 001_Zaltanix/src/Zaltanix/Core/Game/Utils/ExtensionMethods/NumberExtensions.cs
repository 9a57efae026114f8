/*
 * Formats ints and floats with fixed separators, whatever the device's culture.
 */
using System.Globalization;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Dots group thousands and a comma marks decimals, so 1234.5f with "N2" gives "1.234,50".
        /// </summary>
        private static readonly NumberFormatInfo DotSeparated = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

        /// <summary>
        /// Thousands separated with dots, as in 1.234.567; the format gives the decimals.
        /// </summary>
        public static string ToDotSeparated(this int value, string format = "N0")
        {
            return value.ToString(format, DotSeparated);
        }

        public static string ToDotSeparated(this float value, string format = "N0")
        {
            return value.ToString(format, DotSeparated);
        }
    }
}
