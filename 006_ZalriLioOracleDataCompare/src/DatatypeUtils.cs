using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.Utils;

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

		/// <summary>
		/// How much of a LOB one script statement carries (characters, or bytes of a BLOB): the
		/// first block goes with the INSERT or UPDATE, the rest is appended block by block. 8000
		/// keeps a block inside PL/SQL's 32767-byte literal limit, as hex or as 4-byte characters.
		/// </summary>
		public const int LobBlockSize = 8000;

		/// <summary>
		/// Text literals are cut into pieces of this many characters joined with ||, so that no
		/// piece passes SQL's 4000-byte literal limit and a script line can break between them.
		/// </summary>
		private const int c_LiteralPieceLength = 1000;

		/// <summary>
		/// The national character types take N'...' literals.
		/// </summary>
		public static bool IsNationalCharset(OracleType oracleType)
		{
			return oracleType == OracleType.NVarchar2 || oracleType == OracleType.NChar || oracleType == OracleType.NClob;
		}

		/// <summary>
		/// Writes a cell value as an Oracle expression of the column's type: NULL, a number, a
		/// quoted (N'...') text, HEXTORAW for binary, TO_DATE / TO_TIMESTAMP(_TZ) for dates,
		/// interval and XMLTYPE literals. A LOB carries only its first LobBlockSize block (the rest
		/// is appended later). nodeCount is the expression's PL/SQL node estimate: 1 for a plain
		/// literal, plus 2 for each || that joins text pieces.
		/// </summary>
		public static void AppendFormattedScriptValue(StringBuilderLineLimit text, IComparable value, OracleType oracleType,
		                                              bool escapeNonASCII, bool removeControlChars, string dbTimeZone, out int nodeCount)
		{
			nodeCount = 1;
			switch (value)
			{
				case null:
					text.Append("NULL");
					return;
				case ComparableOracleNumber number:
					text.Append(number.Value.ToString(CultureInfo.InvariantCulture));
					return;
				case OracleNumber oracleNumber:
					text.Append(oracleNumber.ToString(CultureInfo.InvariantCulture));
					return;
				case ComparableOracleBinary binary:
					text.Append("HEXTORAW('" + ToHex(binary.Value, 0, binary.Value.Length) + "')");
					return;
				case Lob lob:
					AppendLobValueToScript(text, lob.Value, 0, LobBlockSize, IsNationalCharset(oracleType), escapeNonASCII, removeControlChars, out nodeCount);
					return;
				case ComparableOracleXml xml:
					// A document of a block or more is written through a temporary CLOB afterwards.
					if (xml.IsNull || xml.Length >= LobBlockSize)
					{
						text.Append("NULL");
						return;
					}
					text.Append("XMLTYPE(");
					nodeCount = AppendTextLiteral(text, xml.Value, false, escapeNonASCII, removeControlChars) + 1;
					text.Append(")");
					return;
				case ComparableOracleDate date:
					if (date.IsNull)
					{
						text.Append("NULL");
						return;
					}
					var d = date.OracleDate;
					text.Append(string.Format(CultureInfo.InvariantCulture, "TO_DATE('{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}', 'SYYYY-MM-DD HH24:MI:SS')",
					                          d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second));
					return;
				case ComparableOracleTimestamp timestamp:
					AppendTimestamp(text, timestamp.Timestamp, oracleType, dbTimeZone);
					return;
				case ComparableOracleIntervalDs interval:
					var ds = interval.Interval;
					text.Append(ds.IsNull ? "NULL" : "TO_DSINTERVAL('" + ds.ToString().TrimStart('+') + "')");
					return;
				case OracleIntervalYM ym:
					text.Append(ym.IsNull ? "NULL" : "TO_YMINTERVAL('" + ym.ToString().TrimStart('+') + "')");
					return;
				case ComparableOracleString str:
					nodeCount = AppendTextLiteral(text, str.Value, IsNationalCharset(oracleType), escapeNonASCII, removeControlChars);
					return;
				default:
					nodeCount = AppendTextLiteral(text, Convert.ToString(value, CultureInfo.InvariantCulture), IsNationalCharset(oracleType), escapeNonASCII, removeControlChars);
					return;
			}
		}

		/// <summary>
		/// Writes length characters (or bytes of a BLOB) of a LOB value from offset: binary as
		/// HEXTORAW, text as a quoted literal. A part past the end is cut short; nothing left
		/// writes EMPTY_CLOB() / EMPTY_BLOB().
		/// </summary>
		public static void AppendLobValueToScript(StringBuilderLineLimit text, object value, int offset, int length, bool nationalCharset,
		                                          bool escapeNonASCII, bool removeControlChars, out int nodeCount)
		{
			nodeCount = 1;
			if (value is byte[] bytes)
			{
				var count = Math.Max(0, Math.Min(length, bytes.Length - offset));
				text.Append(count == 0 ? "EMPTY_BLOB()" : "HEXTORAW('" + ToHex(bytes, offset, count) + "')");
				return;
			}
			var textValue = value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
			if (offset >= textValue.Length)
			{
				text.Append("EMPTY_CLOB()");
				return;
			}
			nodeCount = AppendTextLiteral(text, textValue.Substring(offset, Math.Min(length, textValue.Length - offset)), nationalCharset, escapeNonASCII, removeControlChars);
		}

		/// <summary>
		/// A quoted literal with quotes doubled, cut into pieces joined by ||. Characters outside
		/// ASCII become UNISTR('\XXXX') pieces when escapeNonASCII; control characters (other than
		/// tab and line breaks) are dropped when removeControlChars. Returns the node estimate.
		/// </summary>
		private static int AppendTextLiteral(StringBuilderLineLimit text, string value, bool nationalCharset, bool escapeNonASCII, bool removeControlChars)
		{
			var pieces = new System.Collections.Generic.List<string>();
			var literal = new StringBuilder();
			var escaped = new StringBuilder();
			Action flushLiteral = () =>
			{
				if (literal.Length > 0)
					pieces.Add((nationalCharset ? "N'" : "'") + literal.Replace("'", "''") + "'");
				literal.Length = 0;
			};
			Action flushEscaped = () =>
			{
				if (escaped.Length > 0)
					pieces.Add("UNISTR('" + escaped + "')");
				escaped.Length = 0;
			};
			foreach (var c in value)
			{
				if (removeControlChars && char.IsControl(c) && c != '\t' && c != '\r' && c != '\n')
					continue;
				if (escapeNonASCII && c > 127)
				{
					flushLiteral();
					escaped.Append("\\").Append(((int)c).ToString("X4"));
					continue;
				}
				flushEscaped();
				literal.Append(c);
				if (literal.Length == c_LiteralPieceLength)
					flushLiteral();
			}
			flushLiteral();
			flushEscaped();
			if (pieces.Count == 0)
				pieces.Add(nationalCharset ? "N''" : "''");

			text.Append(pieces[0]);
			for (var i = 1; i < pieces.Count; i++)
			{
				text.AppendLineBreak();
				text.Append(" || " + pieces[i]);
			}
			return 2 * pieces.Count - 1;
		}

		private static void AppendTimestamp(StringBuilderLineLimit text, OracleTimeStamp timestamp, OracleType oracleType, string dbTimeZone)
		{
			if (timestamp.IsNull)
			{
				text.Append("NULL");
				return;
			}
			var literal = string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}.{6:000000000}",
			                            timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second, timestamp.Nanosecond);
			switch (oracleType)
			{
				case OracleType.TimestampTZ:
					text.Append("TO_TIMESTAMP_TZ('" + literal + " " + (string.IsNullOrEmpty(timestamp.TimeZone) ? "+00:00" : timestamp.TimeZone) + "', 'SYYYY-MM-DD HH24:MI:SS.FF9 TZR')");
					break;
				case OracleType.TimestampLTZ when !string.IsNullOrEmpty(dbTimeZone):
					// A local time zone value was read in the database's time zone.
					text.Append("FROM_TZ(TO_TIMESTAMP('" + literal + "', 'SYYYY-MM-DD HH24:MI:SS.FF9'), '" + dbTimeZone.Replace("'", "''") + "')");
					break;
				default:
					text.Append("TO_TIMESTAMP('" + literal + "', 'SYYYY-MM-DD HH24:MI:SS.FF9')");
					break;
			}
		}

		private static string ToHex(byte[] bytes, int offset, int count)
		{
			return BitConverter.ToString(bytes, offset, count).Replace("-", string.Empty);
		}

		/// <summary>
		/// The value after value in a column of the given type, used to find a key no row holds:
		/// for a number, one more (1 to start with), or null once the next integer no longer fits
		/// the column's precision and scale; other types have no next value (null).
		/// </summary>
		public static IComparable GetNextValue(IComparable value, Datatype datatype)
		{
			if (datatype.OracleType != OracleType.Number && datatype.OracleType != OracleType.Float)
				return null;
			var current = value is ComparableOracleNumber number ? number.Value : 0m;
			var next = decimal.Floor(current) + 1;
			if (datatype is Number numberType && numberType.Precision.HasValue
			    && next >= (decimal)Math.Pow(10, numberType.Precision.Value - (numberType.Scale ?? 0)))
				return null;
			return new ComparableOracleNumber(new OracleNumber(next));
		}

		/// <summary>
		/// The bytes of the number read in place of a BINARY_DOUBLE NaN: the largest number, as
		/// Oracle sorts NaN above every other value, so all NaNs compare equal and last.
		/// </summary>
		internal static readonly byte[] s_Nan = new OracleNumber(decimal.MaxValue).BinData;

		/// <summary>
		/// True for a number the driver hands back without bytes, which is how a BINARY_DOUBLE NaN
		/// comes through as an OracleNumber.
		/// </summary>
		public static bool IsOracleNumberNanBug(object value)
		{
			return value is OracleNumber number && (number.BinData == null || number.BinData.Length == 0);
		}
	}
}
