using System;
using System.Globalization;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Turns SQL Server's stored bytes of date, time(n), datetime2(n) and datetimeoffset(n) into
    /// their literal text. The bytes are little-endian: time is a count of 10^-n seconds in 3, 4 or
    /// 5 bytes (n 0-2, 3-4, 5-7), date is 3 bytes of days since 0001-01-01, and datetimeoffset
    /// keeps the UTC time and date followed by the offset in minutes (2 bytes, signed).
    /// </summary>
    internal static class NewDataTypesFormatting
    {
        internal static string GetBinaryDateString(byte[] bytes)
        {
            return Date(bytes, 0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        internal static string GetBinaryTimeString(byte[] bytes, byte precision, byte length, byte scale)
        {
            long units = Number(bytes, 0, TimeLength(scale));
            return (DateTime.MinValue.AddTicks(Ticks(units, scale))).ToString("HH:mm:ss", CultureInfo.InvariantCulture) + Fraction(units, scale);
        }

        internal static string GetBinaryDateTime2String(byte[] bytes, byte precision, byte length, byte scale)
        {
            int timeLength = TimeLength(scale);
            long units = Number(bytes, 0, timeLength);
            return Date(bytes, timeLength).AddTicks(Ticks(units, scale)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + Fraction(units, scale);
        }

        internal static string GetBinaryDateTimeOffsetString(byte[] bytes, byte precision, byte length, byte scale)
        {
            int timeLength = TimeLength(scale);
            long units = Number(bytes, 0, timeLength);
            short offset = (short)Number(bytes, timeLength + 3, 2);
            DateTime local = Date(bytes, timeLength).AddTicks(Ticks(units, scale)).AddMinutes(offset);
            int absolute = Math.Abs((int)offset);
            return local.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + Fraction(units, scale) +
                string.Format(CultureInfo.InvariantCulture, " {0}{1:00}:{2:00}", offset < 0 ? "-" : "+", absolute / 60, absolute % 60);
        }

        private static int TimeLength(byte scale)
        {
            return scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
        }

        private static long Number(byte[] bytes, int start, int count)
        {
            long value = 0;
            for (int i = count - 1; i >= 0; i--)
                value = (value << 8) | bytes[start + i];
            return value;
        }

        private static DateTime Date(byte[] bytes, int start)
        {
            return DateTime.MinValue.AddDays(Number(bytes, start, 3));
        }

        private static long Ticks(long units, byte scale)
        {
            return units * (long)Math.Pow(10, 7 - scale);
        }

        private static string Fraction(long units, byte scale)
        {
            if (scale == 0)
                return string.Empty;
            long fraction = units % (long)Math.Pow(10, scale);
            return "." + fraction.ToString(CultureInfo.InvariantCulture).PadLeft(scale, '0');
        }
    }
}
