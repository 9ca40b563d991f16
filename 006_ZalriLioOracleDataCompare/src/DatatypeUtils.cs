using System;
using System.Globalization;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// Compares cell values the way the data comparison orders them.
	/// </summary>
	internal static class DatatypeUtils
	{
		/// <summary>
		/// Orders two cell values: a null (or DBNull) sorts before any value, two nulls are equal.
		/// </summary>
		public static int CompareValues(IComparable x, IComparable y)
		{
			var xNull = x == null || x is DBNull;
			var yNull = y == null || y is DBNull;
			if (xNull || yNull)
				return yNull.CompareTo(xNull);
			return x.CompareTo(y);
		}

		/// <summary>
		/// Compares text ordinally, leaving out whitespace and control characters when asked.
		/// </summary>
		public static int CompareText(string x, string y, bool ignoreWhiteSpace, bool ignoreControlCharacters)
		{
			return string.CompareOrdinal(Strip(x, ignoreWhiteSpace, ignoreControlCharacters), Strip(y, ignoreWhiteSpace, ignoreControlCharacters));
		}

		/// <summary>
		/// Compares LOB bytes as text, read as UTF-16 when unicode, else in the default encoding.
		/// </summary>
		public static int CompareText(byte[] x, byte[] y, bool unicode, bool ignoreWhiteSpace, bool ignoreControlCharacters)
		{
			var encoding = unicode ? Encoding.Unicode : Encoding.Default;
			return CompareText(encoding.GetString(x), encoding.GetString(y), ignoreWhiteSpace, ignoreControlCharacters);
		}

		private static string Strip(string value, bool ignoreWhiteSpace, bool ignoreControlCharacters)
		{
			if (!ignoreWhiteSpace && !ignoreControlCharacters)
				return value;
			return new string(value.Where(c => !(ignoreWhiteSpace && char.IsWhiteSpace(c)) && !(ignoreControlCharacters && char.IsControl(c))).ToArray());
		}

		/// <summary>
		/// With date type differences ignored, dates and timestamps compare to the second, the
		/// precision a DATE holds; otherwise null, which leaves each value's own comparison.
		/// </summary>
		public static Func<T, T, int> GetCustomDateTypeComparer<T>(IComparisonOptions options) where T : class
		{
			if (options == null || !options.IgnoreDateTypeDifferences)
				return null;
			if (typeof(T) == typeof(ComparableOracleTimestamp))
				return (Func<T, T, int>)(object)new Func<ComparableOracleTimestamp, ComparableOracleTimestamp, int>((x, y) => CompareToSecond(x.Timestamp.Value, y.Timestamp.Value));
			if (typeof(T) == typeof(ComparableOracleDate))
				return (Func<T, T, int>)(object)new Func<ComparableOracleDate, ComparableOracleDate, int>((x, y) => CompareToSecond(x.OracleDate.Value, y.OracleDate.Value));
			return null;
		}

		private static int CompareToSecond(DateTime x, DateTime y)
		{
			return x.AddTicks(-(x.Ticks % TimeSpan.TicksPerSecond)).CompareTo(y.AddTicks(-(y.Ticks % TimeSpan.TicksPerSecond)));
		}

		/// <summary>
		/// A cell value as text. Binary values (RAW and BLOB) come out as dash-separated hex, which
		/// DataComparer reads back by dropping the dashes. For a data file (forDataFile), a DATE is
		/// written as dd/MM/yyyy HH:mm:ss, the form DataComparer parses; every other value, and any
		/// value shown to the user, is its own ToString.
		/// </summary>
		public static string FormatValue(IComparable value, bool forDataFile)
		{
			switch (value)
			{
				case ComparableOracleBinary binary:
					return BitConverter.ToString(binary.Value);
				case Lob lob when lob.LobTypeIsBlob:
					return BitConverter.ToString(lob.Bytes);
				case ComparableOracleDate date when forDataFile && !date.IsNull:
					return date.OracleDate.Value.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}
	}
}
