using System;
using System.Runtime.InteropServices.ComTypes;

namespace ZalriLio.SQLPrompt.Utilities.ExtensionMethods
{
    // from http://www.pinvoke.net/default.aspx/Structures/FILETIME.html
    public static class TimeExtensions
    {
        /// <summary>
        /// Converts a FILETIME to a datetime taking care of byte maths.
        /// </summary>
        /// <param name="filetime">Filetime to convert.</param>
        /// <param name="useUTC">Use the UTC System Time.</param>
        /// <returns>The datetime from the filetime.</returns>
        public static DateTime ToDateTime(this FILETIME filetime, bool useUTC = false)
        {
            // FILETIME stores its two halves as signed ints, so they are reinterpreted as unsigned
            // before being combined.
            return ToDateTime(filetime.dwHighDateTime, filetime.dwLowDateTime, useUTC);
        }

        /// <summary>
        /// From http://stackoverflow.com/questions/3119474/how-to-convert-to-filetime-type-to-datetime
        /// </summary>
        private static DateTime ToDateTime(int high, int low, bool useUtc = false)
        {
            // Casting to uint first stops a negative low half from sign-extending and overwriting
            // the high bits.
            long fileTime = CombineHighLowInts((uint) high, (uint) low);
            // FromFileTime converts to local time. Both calls throw on negative values or values
            // beyond DateTime's range.
            return useUtc ? DateTime.FromFileTimeUtc(fileTime) : DateTime.FromFileTime(fileTime);
        }

        /// <summary>
        /// Combines the high and low
        /// </summary>
        /// <param name="high">Hi</param>
        /// <param name="low">Lo</param>
        /// <returns>The longified bytes to make a long</returns>
        private static long CombineHighLowInts(uint high, uint low)
        {
            // The high half fills bits 32 to 63. For example, high 1 and low 5 give 0x100000005.
            return (((long) high) << 0x20) | low;
        }
    }
}
