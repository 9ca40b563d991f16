/*
 * Formats a byte count as a short size string, picking the smallest binary unit (powers of 1024)
 * that keeps the shown number below 1000 and printing it with three significant digits.
 */
using System;
using System.Linq;

namespace ZalriLio.Installer.UI.Support
{
    public static class DiskSpaceExtensions
    {
        public static string ToDiskSpaceString(this long bytes)
        {
            var multiples = new (string,int)[] {
                ("bytes", 0),
                ("KB", 1),
                ("MB", 2),
                ("GB", 3),
                ("TB", 4),
                ("PB", 5)
                };
            // Negative counts have no meaningful size and show as an en dash.
            if (bytes < 0)
                return "–";
            // Example: 1000 bytes fails the bytes test, since it is not below 1000, but passes KB,
            // giving 1000/1024 printed as "0.977 KB".
            foreach (var (multiple, power) in multiples)
            {
                var valueOfMultiple = Math.Pow(1024, power);
                if (bytes < valueOfMultiple * 1000)   // need to use the smaller multple if this multiple would have less than 1000 in the value
                {
                    return DiskSpaceAsMultiple(bytes, valueOfMultiple, multiple);
                }
            }
            // Only counts of 1000 PB or more get here; they stay in PB with a shown value of 1000
            // or more.
            var lastValue = multiples.Last();
            var valueOfLastMultiple = Math.Pow(1024, lastValue.Item2);
            return DiskSpaceAsMultiple(bytes, valueOfLastMultiple, lastValue.Item1);
        }

        private static string DiskSpaceAsMultiple(long bytes, double valueOfMultiple, string multiple)
        {
            return $"{bytes / valueOfMultiple:G3} {multiple}";
        }
    }
}
