namespace ZalriLio.LogRescue.Scripting
{
	using System;
	using System.Globalization;
	using System.Text;
	using ZalriLio.LogRescue.Engine;
	using static ZalriLio.LogRescue.Engine.SqlDataTypeExtract;
	using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

	/// <summary>
	/// A helper class concerned with converting data to values that are compatible with Transact-SQL
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class SqlValueHelper
	{
		/// <summary>
		/// Lower-case digits, so binary literals are emitted as 0xab rather than 0xAB; the array is
		/// indexed by nibble value 0 to 15.
		/// </summary>
		private static readonly char[] sm_HexadecimalChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };
		/// <summary>
		/// A fixed en-US culture with user overrides turned off, so script numbers always use '.'
		/// as the decimal separator whatever the machine's regional settings.
		/// </summary>
		private static readonly CultureInfo sm_HistoricalScriptingFormatter = new CultureInfo("en-US", false);

		/// <summary>
		/// Escapes the problematic characters in an identifier (i.e. '[' - right brackets (]) are escaped).
		/// </summary>
		/// <param name="identifier">The identifier to escape</param>
		/// <returns>The escaped identifier</returns>
		public static string EscapeTSQLIdentifierProblematicCharacters(string identifier)
		{
			// Walks from the end backwards so that inserting a character does not shift the
			// positions still to be visited.
			StringBuilder sbIdentifier = new StringBuilder(identifier);
			for (int index = sbIdentifier.Length - 1; index >= 0; index--)
			{
				char character = sbIdentifier[index];
				// Only ']' needs doubling inside a bracketed identifier; for example "a]b" becomes
				// "a]]b". A null identifier yields an empty string, since StringBuilder accepts
				// null.
				if ("]".IndexOf(character) >= 0)
				{
					sbIdentifier.Insert(index, character);
				}
			}
			return sbIdentifier.ToString();
		}

		/// <summary>
		/// Generates a Transact-SQL binary string (i.e. 0xzzzzzz) from a byte array
		/// </summary>
		/// <param name="value">The values to generate the binary string from</param>
		/// <returns>A Transact-SQL binary array</returns>
		public static string ToSQLBinary(byte[] value)
		{
			// Passing value.Length means a null array throws NullReferenceException here rather
			// than returning NULL.
			return ToSQLBinary(value, 0, value.Length, true);
		}

		/// <summary>
		/// Generates a Transact-SQL binary string (i.e. 0xzzzzzz) from a byte array
		/// </summary>
		/// <param name="value">The values to generate the binary string from</param>
		/// <param name="withLeader">A value indicating if the output should be prepended with '0x'</param>
		/// <returns>A Transact-SQL binary array</returns>
		public static string ToSQLBinary(byte[] value, bool withLeader)
		{
			return ToSQLBinary(value, 0, value.Length, withLeader);
		}

		/// <summary>
		/// Generates a Transact-SQL binary string (i.e. 0xzzzzzz) from a byte array
		/// </summary>
		/// <param name="value">The values to generate the binary string from</param>
		/// <param name="start">The position in the string to start copying from</param>
		/// <param name="length">The length of the string to copy</param>
		/// <returns>A Transact-SQL binary string</returns>
		public static string ToSQLBinary(byte[] value, int start, int length)
		{
			return ToSQLBinary(value, start, length, true);
		}

		/// <summary>
		/// Converts the data in value to an SQL compatible format
		/// </summary>
		/// <param name="value">The value to convert to an SQL compatible format</param>
		/// <param name="unicode">A value indicating if unicode strings or data should be generated</param>
		/// <param name="isForScript">A value indicating if the output should be strict TSQL code or something else (for example, for a log entry summary)</param>
		/// <returns>An SQL compatible string</returns>
		public static string ToSQLValue(object value, bool unicode, bool isForScript)
		{
			// A null value becomes the bare keyword NULL, never the quoted string 'NULL'.
			if (value == null)
			{
				return "NULL";
			}

			// A variant is unwrapped and its inner value converted. The caller's unicode flag is
			// replaced, so only an nchar or nvarchar base type gives an N'' literal, and only when
			// scripting.
			if (value is SqlVariantContainer)
			{
				bool containerUnicode = false;
				SqlVariantContainer container = (SqlVariantContainer)value;
				if (isForScript &&
					(container.BaseDataType == BaseSqlDataTypes.NChar ||
					container.BaseDataType == BaseSqlDataTypes.NVarChar))
				{
					containerUnicode = true;
				}
				return ToSQLValue(container.Value, containerUnicode, isForScript);
			}

			if (value is string)
			{
				if (isForScript)
				{
					return ToSQLString((string)value, unicode);
				}
				// Summary text is only wrapped in quotes, with embedded quotes left as they are,
				// so this form is for display and not for running as T-SQL.
				return ("'" + (string)value + "'");
			}

			if (value is DateTime)
			{
				return ToSQLDate((DateTime)value, isForScript);
			}

			if (value is Byte[])
			{
				return ToSQLBinary((byte[])value);
			}

			if (value is Boolean)
			{
				// T-SQL has no boolean literal, so a bit value is written as 1 or 0.
				return ((bool)value ? "1" : "0");
			}

			if (value is Double)
			{
				if (isForScript)
				{
					// G16 keeps up to 16 significant digits in a culture-fixed form so the
					// scripted float reads back to close to the logged value; the display branch
					// below uses the current culture.
					return ((Double)value).ToString("G16", sm_HistoricalScriptingFormatter);
				}
				return ((Double)value).ToString();
			}

			if (value is float)
			{
				if (isForScript)
				{
					// G7 is the matching precision for a single-precision real.
					return ((float)value).ToString("G7", sm_HistoricalScriptingFormatter);
				}
				return ((float)value).ToString();
			}

			if (value is Decimal)
			{
				if (isForScript)
				{
					return ((Decimal)value).ToString(sm_HistoricalScriptingFormatter);
				}
				return ((Decimal)value).ToString();
			}

			if (value is Guid)
			{
				if (isForScript)
				{
					// A uniqueidentifier literal needs quotes in a script; summaries show the bare
					// GUID.
					return String.Format("'{0}'", value.ToString());
				}
				return value.ToString();
			}

			// Integer types and anything unrecognised fall back to ToString, which for integers is
			// already a valid T-SQL literal.
			return value.ToString();
		}

		/// <summary>
		/// Generates a Transact-SQL string value 'abc' from the inputted string 'abc'
		/// </summary>
		/// <param name="value">The string to generate the Transact-SQL string from</param>
		/// <param name="unicode">A value indicating if a unicode string should be generated</param>
		/// <returns>A Transact-SQL string</returns>
		public static string ToSQLString(string value, bool unicode)
		{
			// The whole string is converted; a null value throws here.
			return ToSQLString(value, 0, value.Length, unicode);
		}

		/// <summary>
		/// Generates a Transact-SQL string value 'abc' from the inputted string 'abc'
		/// </summary>
		/// <param name="value">The string to generate the Transact-SQL string from</param>
		/// <param name="unicode">A value indicating if a unicode string should be generated</param>
		/// <param name="quoteIt">A value indicating if the string should have single quotes around it</param>
		/// <returns>A Transact-SQL string</returns>
		public static string ToSQLString(string value, bool unicode, bool quoteIt)
		{
			return ToSQLString(value, 0, value.Length, unicode, quoteIt);
		}

		/// <summary>
		/// Generates a Transact-SQL string value 'abc' from the inputted string 'abc'
		/// </summary>
		/// <param name="value">An array of characters to convert to a Transact-SQL value</param>
		/// <param name="start">The element in the array to start the sql string from</param>
		/// <param name="length">The length of the array to copy to a SQL string</param>
		/// <param name="unicode">A value indicating if unicode or ascii strings should be generated</param>
		/// <returns>A Transact-SQL value</returns>
		public static string ToSQLString(string value, int start, int length, bool unicode)
		{
			return ToSQLString(value, start, length, unicode, true);
		}

		/// <summary>
		/// Generates a Transact-SQL string value 'abc' from an array of characters
		/// </summary>
		/// <param name="value">An array of characters to convert to a Transact-SQL value</param>
		/// <param name="start">The element in the array to start the sql string from</param>
		/// <param name="length">The length of the array to copy to a SQL string</param>
		/// <param name="unicode">A value indicating if unicode or ascii strings should be generated</param>
		/// <returns>A Transact-SQL value</returns>
		public static string ToSQLString(char[] value, int start, int length, bool unicode)
		{
			return ToSQLString(value, start, length, unicode, true);
		}

		/// <summary>
		/// Generates a Transact-SQL string value 'abc' from the inputted string 'abc'
		/// </summary>
		/// <param name="value">An array of characters to convert to a Transact-SQL value</param>
		/// <param name="start">The element in the array to start the sql string from</param>
		/// <param name="length">The length of the array to copy to a string</param>
		/// <param name="unicode">A value indicating if unicode or ascii strings should be generated</param>
		/// <param name="quoteIt">A value indicating if the string should have single quotes around it</param>
		/// <returns>A Transact-SQL value</returns>
		public static string ToSQLString(string value, int start, int length, bool unicode, bool quoteIt)
		{
			// Copies the string to a char array so the string and char[] overloads share one
			// implementation.
			return ToSQLString(value.ToCharArray(), start, length, unicode, quoteIt);
		}

		/// <summary>
		/// Converts a datetime value to a Transact-SQL datetime value
		/// </summary>
		/// <param name="date">The datetime value to convert to a Transact-SQL date value</param>
		/// <param name="isForScript">A value indicating if the output should be strict TSQL code or something else (for example, for a log entry summary)</param>
		/// <returns>A Transact-SQL compatible date expression</returns>
		public static string ToSQLDate(DateTime date, bool isForScript)
		{
			// yyyyMMdd HH:mm:ss.fff is read the same way by SQL Server under any language or
			// dateformat setting; the backslash makes the dot literal rather than a culture
			// separator. For example, 2 March 2004 14:05:09.120 becomes '20040302 14:05:09.120'.
			if (isForScript)
			{
				// Return culture-independent date/time representation
				return String.Format("'{0:yyyyMMdd} {1:HH:mm:ss\\.fff}'", date, date);
			}

			// Use local specific format date
			return String.Format("{0:d} {1:HH:mm:ss\\.fff}", date, date);
		}

		/// <summary>
		/// Gets a short string of the supplied object's runtime type which is suitable for a create table statement
		/// </summary>
		/// <param name="o">The object to get the create table type string for</param>
		/// <returns>The string</returns>
		public static string GetSQLTypeString(object o)
		{
			// A null result means no column type can be given; for strings this is because the
			// length is not known from the value alone.
			if (o is string)
			{
				return null; //Unknown length
			}
			if (o is DateTime)
			{
				return "datetime";
			}
			return null;
		}

		/// <summary>
		/// Gets the TSQL equivalent of the base datatype in the given field.
		/// </summary>
		/// <param name="field">The field to get the TSQL type for.</param>
		/// <returns>The TSQL equivalent of the given field's base datatype.</returns>
		public static string GetBaseDataTypeString(LogEntrySummary.Field field)
		{
			switch (field.BaseDataType)
			{
				case BaseSqlDataTypes.BigInt:
					return "bigint";
				case BaseSqlDataTypes.Binary:
					// For the fixed and variable byte and char types, Length is used as the
					// declared size.
					return String.Format("binary({0})", field.Length);
				case BaseSqlDataTypes.Bit:
					return "bit";
				case BaseSqlDataTypes.Char:
					return String.Format("char({0})", field.Length);
				case BaseSqlDataTypes.DateTime:
					return "datetime";
				case BaseSqlDataTypes.Decimal:
					return String.Format("decimal({0},{1})", field.Precision, field.Scale);
				case BaseSqlDataTypes.Float:
					return String.Format("float({0})", field.Precision);
				case BaseSqlDataTypes.Image:
					return "image";
				case BaseSqlDataTypes.Int:
					return "int";
				case BaseSqlDataTypes.Money:
					return "money";
				case BaseSqlDataTypes.NChar:
					// Length is in bytes and each nchar character takes two, so 20 bytes gives
					// nchar(10). Math.Max keeps the size at least 1, because nchar(0) is not
					// valid.
					return String.Format("nchar({0})", Math.Max(field.Length / 2, 1));
				case BaseSqlDataTypes.NText:
					return "ntext";
				case BaseSqlDataTypes.Numeric:
					return String.Format("numeric({0},{1})", field.Precision, field.Scale);
				case BaseSqlDataTypes.NVarChar:
					return String.Format("nvarchar({0})", Math.Max(field.Length / 2, 1));
				case BaseSqlDataTypes.Real:
					// Unlike float, real takes no size argument.
					return "real";
				case BaseSqlDataTypes.SmallDateTime:
					return "smalldatetime";
				case BaseSqlDataTypes.SmallInt:
					return "smallint";
				case BaseSqlDataTypes.SmallMoney:
					return "smallmoney";
				case BaseSqlDataTypes.Variant:
					return "sql_variant";
				case BaseSqlDataTypes.SysName:
					return "sysname";
				case BaseSqlDataTypes.Text:
					return "text";
				case BaseSqlDataTypes.Timestamp:
					return "timestamp";
				case BaseSqlDataTypes.TinyInt:
					return "tinyint";
				case BaseSqlDataTypes.UniqueIdentifier:
					return "uniqueidentifier";
				case BaseSqlDataTypes.VarBinary:
					return String.Format("varbinary({0})", field.Length);
				case BaseSqlDataTypes.VarChar:
					return String.Format("varchar({0})", field.Length);
				default:
					// Every base type not listed here, including Unknown, is an error rather than
					// a guessed type name.
					throw new InvalidOperationException("Unrecognised base data type: " + field.BaseDataType);
			}
		}
	}
}
