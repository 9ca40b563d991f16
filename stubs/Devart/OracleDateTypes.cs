// Stands in for Devart.Data.Oracle's DATE, TIMESTAMP, XMLTYPE and LOB values and its OracleDbType:
// the members the data comparison calls. Years may lie outside DateTime's range (Oracle allows
// -4712 to 9999), so the parts are kept as fields and Value builds a DateTime on demand.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Devart.Data.Oracle
{
    public enum OracleDbType
    {
        Blob,
        Clob,
        NClob,
        TimeStamp,
        TimeStampTZ,
        TimeStampLTZ,
    }

    static class OracleFormat
    {
        /// <summary>Turns an Oracle datetime format (dd/MM/yyyy hh24:mi:ss, rr-MM-dd HH24:MI:SS.FF TZR) into a .NET one.</summary>
        internal static string ToNet(string format) =>
            Regex.Replace(format, "HH24|HH|MI|SS|YYYY|RR|MM|DD|FF|TZR", m =>
            {
                switch (m.Value.ToUpperInvariant())
                {
                    case "HH24": return "HH";
                    case "HH": return "hh";
                    case "MI": return "mm";
                    case "SS": return "ss";
                    case "YYYY": return "yyyy";
                    case "RR": return "yy";
                    case "MM": return "MM";
                    case "DD": return "dd";
                    case "FF": return "FFFFFFF";
                    default: return "zzz";
                }
            }, RegexOptions.IgnoreCase);
    }

    public struct OracleDate : IComparable
    {
        readonly bool m_IsNull;
        public static readonly OracleDate Null = new OracleDate(true);
        OracleDate(bool isNull) : this() { m_IsNull = isNull; }

        public OracleDate(int year, int month, int day, int hour, int minute, int second) : this()
        {
            Year = year; Month = month; Day = day; Hour = hour; Minute = minute; Second = second;
        }

        public OracleDate(DateTime value) : this(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second)
        {
        }

        public bool IsNull => m_IsNull;
        public int Year { get; }
        public int Month { get; }
        public int Day { get; }
        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }
        public DateTime Value => new DateTime(Year, Month, Day, Hour, Minute, Second);

        public static explicit operator DateTime(OracleDate value) => value.Value;

        public static bool TryParse(string s, string format, out OracleDate result)
        {
            result = Null;
            if (!DateTime.TryParseExact(s, OracleFormat.ToNet(format), CultureInfo.InvariantCulture, DateTimeStyles.None, out var value))
                return false;
            result = new OracleDate(value);
            return true;
        }

        public int CompareTo(object obj)
        {
            if (!(obj is OracleDate other)) return 1;
            if (IsNull || other.IsNull) return other.IsNull.CompareTo(IsNull);
            int result;
            if ((result = Year.CompareTo(other.Year)) != 0 || (result = Month.CompareTo(other.Month)) != 0 || (result = Day.CompareTo(other.Day)) != 0
                || (result = Hour.CompareTo(other.Hour)) != 0 || (result = Minute.CompareTo(other.Minute)) != 0)
                return result;
            return Second.CompareTo(other.Second);
        }

        public override string ToString() => IsNull ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", Year, Month, Day, Hour, Minute, Second);
    }

    public struct OracleTimeStamp : IComparable
    {
        readonly bool m_IsNull;
        public static readonly OracleTimeStamp Null = new OracleTimeStamp(true);
        OracleTimeStamp(bool isNull) : this() { m_IsNull = isNull; }

        public OracleTimeStamp(int year, int month, int day, int hour, int minute, int second)
            : this(year, month, day, hour, minute, second, 0, null, OracleDbType.TimeStamp)
        {
        }

        public OracleTimeStamp(int year, int month, int day, int hour, int minute, int second, int nanosecond, string timeZone, OracleDbType type) : this()
        {
            Year = year; Month = month; Day = day; Hour = hour; Minute = minute; Second = second;
            Nanosecond = nanosecond; TimeZone = timeZone; TimeStampType = type;
        }

        public bool IsNull => m_IsNull;
        public int Year { get; }
        public int Month { get; }
        public int Day { get; }
        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }
        public int Nanosecond { get; }
        /// <summary>The zone as written, +HH:MM or -HH:MM; null or empty is UTC.</summary>
        public string TimeZone { get; }
        public OracleDbType TimeStampType { get; }
        public TimeSpan TimeZoneOffset => string.IsNullOrEmpty(TimeZone) ? TimeSpan.Zero
            : (TimeZone.StartsWith("-") ? TimeSpan.Parse(TimeZone.Substring(1), CultureInfo.InvariantCulture).Negate() : TimeSpan.Parse(TimeZone.TrimStart('+'), CultureInfo.InvariantCulture));
        public DateTime Value => new DateTime(Year, Month, Day, Hour, Minute, Second).AddTicks(Nanosecond / 100);

        public static bool TryParse(string s, string format, OracleDbType type, out OracleTimeStamp result)
        {
            result = Null;
            if (!DateTimeOffset.TryParseExact(s, OracleFormat.ToNet(format), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var value))
                return false;
            var d = value.DateTime;
            var zone = type == OracleDbType.TimeStamp ? null : (value.Offset < TimeSpan.Zero ? "-" : "+") + value.Offset.ToString(@"hh\:mm");
            result = new OracleTimeStamp(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, (int)(d.Ticks % TimeSpan.TicksPerSecond) * 100, zone, type);
            return true;
        }

        public int CompareTo(object obj)
        {
            if (!(obj is OracleTimeStamp other)) return 1;
            if (IsNull || other.IsNull) return other.IsNull.CompareTo(IsNull);
            var result = (Value - TimeZoneOffset).CompareTo(other.Value - other.TimeZoneOffset);
            return result != 0 ? result : Nanosecond.CompareTo(other.Nanosecond);
        }

        public override string ToString() => IsNull ? string.Empty
            : string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}.{6:000000000}{7}", Year, Month, Day, Hour, Minute, Second, Nanosecond, string.IsNullOrEmpty(TimeZone) ? string.Empty : " " + TimeZone);
    }

    public class OracleXml
    {
        public OracleXml(string value) { Value = value; }
        public string Value { get; }
        public bool IsNull => Value == null;
        public override string ToString() => Value;
    }

    /// <summary>A LOB read from a connection; here it holds its bytes.</summary>
    public class OracleLob
    {
        readonly byte[] m_Bytes;
        public OracleLob(OracleConnection connection, OracleDbType lobType, byte[] bytes)
        {
            Connection = connection; LobType = lobType; m_Bytes = bytes;
        }
        public OracleConnection Connection { get; }
        public OracleDbType LobType { get; }
        public long Length => m_Bytes.Length;
        public int Read(byte[] buffer, int offset, int count)
        {
            count = Math.Min(count, m_Bytes.Length);
            Array.Copy(m_Bytes, 0, buffer, offset, count);
            return count;
        }
    }
}
