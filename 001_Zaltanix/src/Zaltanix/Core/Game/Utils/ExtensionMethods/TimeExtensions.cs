using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class TimeExtensions
    {
        /// <summary>
        /// The time in its largest units, as in "2d 5h" or "4m 10s": maxUnits units from the
        /// largest one present (all when negative), between the two given units.
        /// </summary>
        public static string ToShortReadableTime(this TimeSpan time, int maxUnits = 2, TIME_UNIT smallest = TIME_UNIT.SECOND, TIME_UNIT largest = TIME_UNIT.DAY)
        {
            long[] unitSeconds = { 1, 60, 3600, 86400 };
            string[] unitNames = { "s", "m", "h", "d" };
            int low = Math.Min((int)smallest, (int)largest);
            int high = Math.Max((int)smallest, (int)largest);
            long seconds = Math.Max(0, (long)Math.Ceiling(time.TotalSeconds));
            var parts = new List<string>();
            int units = 0;

            for (int unit = high; unit >= low && units != maxUnits; unit--)
            {
                long amount = seconds / unitSeconds[unit];
                seconds -= amount * unitSeconds[unit];

                if (units == 0 && amount == 0 && unit > low) continue;

                units++;
                if (amount > 0 || parts.Count == 0 && unit == low) parts.Add(amount + unitNames[unit]);
            }

            return string.Join(" ", parts);
        }

        /// <summary>
        /// A number of seconds.
        /// </summary>
        public static string ToShortReadableTime(this int seconds, int maxUnits = 2, TIME_UNIT smallest = TIME_UNIT.SECOND, TIME_UNIT largest = TIME_UNIT.DAY)
        {
            return TimeSpan.FromSeconds(seconds).ToShortReadableTime(maxUnits, smallest, largest);
        }

        /// <summary>
        /// A unix time (seconds) as a UTC DateTime.
        /// </summary>
        public static DateTime ToDateTime(this int timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
        }
    }
}
