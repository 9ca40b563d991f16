// Stands in for Devart.Data.Oracle's value types that the Oracle parts read and write.
using System;

namespace Devart.Data.Oracle
{
    public struct OracleString
    {
        public OracleString(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }

    public struct OracleNumber
    {
        public OracleNumber(decimal value) { Value = value; }
        public decimal Value { get; }
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public struct OracleBinary
    {
        readonly byte[] m_Value;
        public OracleBinary(byte[] value) { m_Value = value; }
        public byte[] Value => m_Value;
        public int Length => m_Value?.Length ?? 0;
    }

    /// <summary>An INTERVAL DAY TO SECOND value.</summary>
    public struct OracleIntervalDS : IComparable
    {
        public OracleIntervalDS(TimeSpan value) { Value = value; }
        public OracleIntervalDS(int days, int hours, int minutes, int seconds, int nanoseconds)
        {
            Value = new TimeSpan(days, hours, minutes, seconds) + TimeSpan.FromTicks(nanoseconds / 100);
        }
        public TimeSpan Value { get; }
        public int Days => Value.Days;
        public int Hours => Value.Hours;
        public int Minutes => Value.Minutes;
        public int Seconds => Value.Seconds;
        public int Nanoseconds => (int)(Value.Ticks % TimeSpan.TicksPerSecond) * 100;
        public int CompareTo(object obj) => obj is OracleIntervalDS other ? Value.CompareTo(other.Value) : 1;
        public override string ToString() => string.Format("{0}{1} {2:00}:{3:00}:{4:00}.{5:000000}", Value < TimeSpan.Zero ? "-" : "+", Math.Abs(Days), Math.Abs(Hours), Math.Abs(Minutes), Math.Abs(Seconds), Math.Abs(Nanoseconds) / 1000);
    }
}
