// Stands in for Devart.Data.Oracle's value types that the Oracle parts read and write.
using System;

namespace Devart.Data.Oracle
{
    public struct OracleString
    {
        public OracleString(string value) { Value = value; }
        public string Value { get; }
        public bool IsNull => Value == null;
        public override string ToString() => Value;
        public static implicit operator OracleString(string value) => new OracleString(value);
    }

    public struct OracleNumber : IComparable
    {
        public OracleNumber(decimal value) { Value = value; }
        /// <summary>The stand-in's bytes are the decimal's four bit words, as BinData gives them.</summary>
        public OracleNumber(byte[] binData)
        {
            var bits = new int[4];
            Buffer.BlockCopy(binData, 0, bits, 0, 16);
            Value = new decimal(bits);
        }
        public decimal Value { get; }
        public byte[] BinData
        {
            get
            {
                var bytes = new byte[16];
                Buffer.BlockCopy(decimal.GetBits(Value), 0, bytes, 0, 16);
                return bytes;
            }
        }
        public static implicit operator OracleNumber(int value) => new OracleNumber(value);
        public static OracleNumber Parse(string s) => new OracleNumber(decimal.Parse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture));
        public int CompareTo(object obj)
        {
            if (obj is OracleNumber other) return Value.CompareTo(other.Value);
            if (obj == null || obj is DBNull) return 1;
            return Value.CompareTo(Convert.ToDecimal(obj, System.Globalization.CultureInfo.InvariantCulture));
        }
        public string ToString(IFormatProvider provider) => Value.ToString(provider);
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public struct OracleBinary : IComparable
    {
        readonly byte[] m_Value;
        public OracleBinary(byte[] value) { m_Value = value; }
        public byte[] Value => m_Value;
        public int Length => m_Value?.Length ?? 0;
        public static implicit operator OracleBinary(byte[] value) => new OracleBinary(value);
        /// <summary>Reads hexadecimal text, two digits a byte.</summary>
        public static OracleBinary Parse(string s)
        {
            var bytes = new byte[s.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            return new OracleBinary(bytes);
        }
        public int CompareTo(object obj)
        {
            var other = obj is OracleBinary b ? b.m_Value : obj as byte[];
            if (other == null) return m_Value == null ? 0 : 1;
            if (m_Value == null) return -1;
            for (var i = 0; i < Math.Min(m_Value.Length, other.Length); i++)
                if (m_Value[i] != other[i]) return m_Value[i].CompareTo(other[i]);
            return m_Value.Length.CompareTo(other.Length);
        }
    }

    /// <summary>An INTERVAL DAY TO SECOND value.</summary>
    public struct OracleIntervalDS : IComparable
    {
        readonly bool m_IsNull;
        public static readonly OracleIntervalDS Null = new OracleIntervalDS(TimeSpan.Zero, true);
        OracleIntervalDS(TimeSpan value, bool isNull) { Value = value; m_IsNull = isNull; }
        public OracleIntervalDS(TimeSpan value) : this(value, false) { }
        public OracleIntervalDS(int days, int hours, int minutes, int seconds, int nanoseconds)
            : this(new TimeSpan(days, hours, minutes, seconds) + TimeSpan.FromTicks(nanoseconds / 100), false)
        {
        }
        public TimeSpan Value { get; }
        public bool IsNull => m_IsNull;
        public int Days => Value.Days;
        public int Hours => Value.Hours;
        public int Minutes => Value.Minutes;
        public int Seconds => Value.Seconds;
        public int Milliseconds => Value.Milliseconds;
        public int Nanoseconds => (int)(Value.Ticks % TimeSpan.TicksPerSecond) * 100;
        public int CompareTo(object obj) => obj is OracleIntervalDS other ? (IsNull || other.IsNull ? other.IsNull.CompareTo(IsNull) : Value.CompareTo(other.Value)) : 1;
        public override bool Equals(object obj) => obj is OracleIntervalDS other && IsNull == other.IsNull && Value == other.Value;
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(OracleIntervalDS x, OracleIntervalDS y) => x.Equals(y);
        public static bool operator !=(OracleIntervalDS x, OracleIntervalDS y) => !x.Equals(y);
        /// <summary>Reads the form ToString writes: [+|-]D HH:MM:SS[.fraction].</summary>
        public static bool TryParse(string s, out OracleIntervalDS result)
        {
            result = Null;
            var m = System.Text.RegularExpressions.Regex.Match(s ?? string.Empty, @"^\s*([+-]?)(\d+) (\d+):(\d+):(\d+)(?:\.(\d{1,9}))?\s*$");
            if (!m.Success) return false;
            var nanoseconds = m.Groups[6].Success ? int.Parse(m.Groups[6].Value.PadRight(9, '0')) : 0;
            var value = new OracleIntervalDS(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value), nanoseconds).Value;
            result = new OracleIntervalDS(m.Groups[1].Value == "-" ? value.Negate() : value);
            return true;
        }
        public override string ToString() => string.Format("{0}{1} {2:00}:{3:00}:{4:00}.{5:000000}", Value < TimeSpan.Zero ? "-" : "+", Math.Abs(Days), Math.Abs(Hours), Math.Abs(Minutes), Math.Abs(Seconds), Math.Abs(Nanoseconds) / 1000);
    }

    /// <summary>An INTERVAL YEAR TO MONTH value.</summary>
    public struct OracleIntervalYM : IComparable
    {
        readonly bool m_IsNull;
        public static readonly OracleIntervalYM Null = new OracleIntervalYM(0, true);
        OracleIntervalYM(int totalMonths, bool isNull) { TotalMonths = totalMonths; m_IsNull = isNull; }
        public OracleIntervalYM(int years, int months) : this(years * 12 + months, false) { }
        int TotalMonths { get; }
        public bool IsNull => m_IsNull;
        public int Years => TotalMonths / 12;
        public int Months => TotalMonths % 12;
        /// <summary>Reads [+|-]Y-M.</summary>
        public static OracleIntervalYM Parse(string s)
        {
            var m = System.Text.RegularExpressions.Regex.Match(s ?? string.Empty, @"^\s*([+-]?)(\d+)-(\d+)\s*$");
            if (!m.Success) throw new FormatException("Invalid INTERVAL YEAR TO MONTH: " + s);
            var total = int.Parse(m.Groups[2].Value) * 12 + int.Parse(m.Groups[3].Value);
            return new OracleIntervalYM(m.Groups[1].Value == "-" ? -total : total, false);
        }
        public int CompareTo(object obj) => obj is OracleIntervalYM other ? (IsNull || other.IsNull ? other.IsNull.CompareTo(IsNull) : TotalMonths.CompareTo(other.TotalMonths)) : 1;
        public override string ToString() => string.Format("{0}{1:00}-{2:00}", TotalMonths < 0 ? "-" : "+", Math.Abs(Years), Math.Abs(Months));
    }
}
