/*
 * Formats a duration by size: 2.5 days gives 2 days 12:00:00 (hh:mm:ss), 90 minutes gives 01:30:00
 * (hh:mm:ss), and one second or less, including negative values, gives less than a second.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public static class TimeSpanExtension
    {
        public static string ToDescription(this TimeSpan value)
        {
            if (value.TotalDays >= 2.0)
            {
                return string.Format("{0} days {1:00}:{2:00}:{3:00} (hh:mm:ss)", (int)value.TotalDays, value.Hours, value.Minutes, value.Seconds);
            }
            // Exactly one day is not over 1.0, so it falls through to 24:00:00.
            if (value.TotalDays > 1.0)
            {
                return string.Format("1 day {0:00}:{1:00}:{2:00} (hh:mm:ss)", value.Hours, value.Minutes, value.Seconds);
            }
            if (value.TotalSeconds > 1.0)
            {
                return string.Format("{0:00}:{1:00}:{2:00} (hh:mm:ss)", (int)value.TotalHours, value.Minutes, value.Seconds);
            }
            return "less than a second";
        }
    }
}
