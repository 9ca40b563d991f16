/*
 * Turns a value of a given SQL type into element text plus attribute text for XML. The public
 * ConvertToXmlValue hands the work to a private recursive overload. That overload appends the
 * value to tagValue and appends any xsi:type, precision, scale or base64 attributes to
 * tagAttributes, recording in a flag set which namespace declarations those attributes need. After
 * the recursion returns, the public method puts the needed xmlns declarations in front of the
 * attribute text. A sql_variant value recurses once, with the concrete SQL type picked from its
 * runtime type. An unlisted SQL type, or a value whose runtime type a case can't read, raises an
 * exception.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Data.SqlTypes;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.SDGTypes;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion
{
	static class SparseColumnDataConversion
	{
		// Without specifying the full precision, doubles and floats get truncated
		static readonly TypeConverter s_DoubleTypeConverter = TypeDescriptor.GetConverter(typeof (double));
		/// <summary>
		/// Both converters are used only in the float and real case, where each writes with the
		/// invariant culture.
		/// </summary>
		static readonly TypeConverter s_FloatTypeConverter = TypeDescriptor.GetConverter(typeof (float));

		/// <summary>
		/// The flags are collected across the recursion. Each set bit adds exactly one declaration,
		/// so setting a flag twice still gives a single xmlns attribute.
		/// </summary>
		[Flags]
		enum SparseXmlAttributes
		{
			None = 0,
			XmlnsXsi = 1,
			XmlnsSqltypes = 2
		}

		/// <summary>
		/// Both builders are appended to and not cleared first. For a string sql_variant,
		/// tagAttributes ends up starting with the sqltypes declaration, then the xsi declaration,
		/// then xsi:type="sqltypes:nvarchar".
		/// </summary>
		public static void ConvertToXmlValue(object value, SqlType sqlType, StringBuilder tagValue, StringBuilder tagAttributes)
		{
			SparseXmlAttributes attributes = SparseXmlAttributes.None;
			ConvertToXmlValue(value, sqlType, tagValue, tagAttributes, ref attributes);
			if (attributes != SparseXmlAttributes.None)
			{
				var sb = new StringBuilder();

				if ((attributes & SparseXmlAttributes.XmlnsSqltypes) == SparseXmlAttributes.XmlnsSqltypes)
					sb.Append(" xmlns:sqltypes=\"http://schemas.microsoft.com/sqlserver/2004/sqltypes\" ");
				if ((attributes & SparseXmlAttributes.XmlnsXsi) == SparseXmlAttributes.XmlnsXsi)
					sb.Append(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");

				sb.Append(tagAttributes);

				// The same StringBuilder is cleared and refilled, so the caller sees the combined
				// text through its own reference. Any text it held before the call now comes after
				// the declarations.
				tagAttributes.Length = 0;
				tagAttributes.Append(sb);
			}
		}

		/// <summary>
		/// Each case sets successfulCast and clears it again when the runtime type doesn't match.
		/// The check at the end turns a false result into an ArgumentException, while an unlisted
		/// SQL type throws ArgumentOutOfRangeException at once.
		/// </summary>
		static void ConvertToXmlValue(object value, SqlType sqlType, StringBuilder tagValue, StringBuilder tagAttributes, ref SparseXmlAttributes attribs)
		{
			bool successfulCast = false;
			switch (sqlType)
			{
				// hierarchyid
				case SqlType.ClrType:
				// int
				case SqlType.Int:
				// bigint
				case SqlType.BigInt:
				// bit
				case SqlType.Bit:
				// decimal
				case SqlType.Decimal:
				// money
				case SqlType.Money:
				// numeric
				case SqlType.Numeric:
				// smallint
				case SqlType.SmallInt:
				// tinyint
				case SqlType.TinyInt:
				// smallmoney
				case SqlType.SmallMoney:
				// uniqueidentifier
				case SqlType.UniqueIdentifier:
					// A SqlMoney is written with two to four decimals, so 12.5 becomes "12.50" and
					// 1.23456 becomes "1.2346". Every other value goes through Convert.ToString.
					successfulCast = true;
					// Written with the invariant culture so the text doesn't depend on the current
					// culture for these types.
					tagValue.Append(value is SqlMoney ? ((SqlMoney) value).Value.ToString("#0.00##", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
					break;

				// datetime
				case SqlType.DateTime:
				// smalldatetime
				case SqlType.SmallDateTime:
					// The "fff" specifier keeps three fractional digits and truncates anything
					// finer than a millisecond.
					successfulCast = true;
					{
						if (value is DateTime)
							tagValue.Append(((DateTime) value).ToString("yyyy-MM-ddTHH:mm:ss.fff"));
						else if (value is SqlDateTime)
							tagValue.Append(((SqlDateTime) value).Value.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
						else
							successfulCast = false;
						break;
					}

				// sql_variant
				case SqlType.SqlVariant:
					// Both namespace flags are set because the xsi:type attributes use both
					// prefixes. A CLR DateTime is tagged datetime2 and written with seven
					// fractional digits, while a SqlDateTime is tagged datetime and written with
					// three.
					successfulCast = true;
					{
						attribs |= SparseXmlAttributes.XmlnsSqltypes;
						attribs |= SparseXmlAttributes.XmlnsXsi;

						if (value is string || value is SqlString)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:nvarchar\" ");
							ConvertToXmlValue(value, SqlType.NVarChar, tagValue, tagAttributes, ref attribs);
						}
						else if (value is byte[] || value is SqlBinary || value is SqlBytes)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:varbinary\" ");
							ConvertToXmlValue(value, SqlType.VarBinary, tagValue, tagAttributes, ref attribs);
						}
						else if (value is DateTime)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:datetime2\" ");
							ConvertToXmlValue(value, SqlType.DateTime2, tagValue, tagAttributes, ref attribs);
						}
						else if (value is SqlDateTime)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:datetime\" ");
							ConvertToXmlValue(value, SqlType.DateTime, tagValue, tagAttributes, ref attribs);
						}
						else if (value is SqlGuid || value is Guid)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:uniqueidentifier\" ");
							ConvertToXmlValue(value, SqlType.UniqueIdentifier, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Boolean || value is SqlBoolean)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:bit\" ");
							ConvertToXmlValue(value, SqlType.Bit, tagValue, tagAttributes, ref attribs);
						}
						else if (value is SqlMoney)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:money\" ");
							ConvertToXmlValue(value, SqlType.Money, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Decimal || value is SqlDecimal)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:decimal\" ");

							// Precision and scale come from the value itself, so each variant
							// decimal carries its own facets; for example, 123.45m gives precision
							// 5 and scale 2.
							int precision, scale;
							if (value is Decimal)
							{
								var sqlDecimal = new SqlDecimal((decimal) value);
								precision = sqlDecimal.Precision;
								scale = sqlDecimal.Scale;
							}
							else
							{
								var sqlDecimal = (SqlDecimal) value;
								precision = sqlDecimal.Precision;
								scale = sqlDecimal.Scale;
							}
							tagAttributes.AppendFormat(" sqltypes:precision=\"{0}\" ", precision);
							tagAttributes.AppendFormat(" sqltypes:scale=\"{0}\" ", scale);

							ConvertToXmlValue(value, SqlType.Numeric, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Single || value is SqlSingle)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:real\" ");
							ConvertToXmlValue(value, SqlType.Real, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Double || value is SqlDouble)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:float\" ");
							ConvertToXmlValue(value, SqlType.Float, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Byte || value is SqlByte)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:tinyint\" ");
							ConvertToXmlValue(value, SqlType.TinyInt, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Int16 || value is SqlInt16)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:smallint\" ");
							ConvertToXmlValue(value, SqlType.SmallInt, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Int32 || value is SqlInt32)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:int\" ");
							ConvertToXmlValue(value, SqlType.Int, tagValue, tagAttributes, ref attribs);
						}
						else if (value is Int64 || value is SqlInt64)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:bigint\" ");
							ConvertToXmlValue(value, SqlType.BigInt, tagValue, tagAttributes, ref attribs);
						}
						else if (value is TimeSpan)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:time\" ");
							ConvertToXmlValue(value, SqlType.Time, tagValue, tagAttributes, ref attribs);
						}
						else if (value is SDGDateTimeOffset)
						{
							tagAttributes.Append(" xsi:type=\"sqltypes:datetimeoffset\" ");
							ConvertToXmlValue(value, SqlType.DateTimeOffset, tagValue, tagAttributes, ref attribs);
						}
						else
							successfulCast = false;
						break;
					}

				// xml
				case SqlType.Xml:
					// Both branches trim the text before it is appended, so leading whitespace
					// doesn't stop the declaration check below.
					successfulCast = true;
					if (value is SqlXml)
						tagValue.Append(((SqlXml) value).Value.Trim());
					else
						tagValue.Append(value.ToString().Trim());

					// if the string starts with <?xml [whitespace] ?>, the XmlSerializer struggles to deserialise it. The simples work around is to strip this out
					if ((tagValue.Length > 6) && (tagValue[0] == '<') && (tagValue[1] == '?') && (tagValue[2] == 'x') && (tagValue[3] == 'm') && (tagValue[4] == 'l') && (char.IsWhiteSpace(tagValue[5])))
					{
						// For "<?xml version="1.0"?><a/>", the scan finds "?>" and leaves "<a/>".
						// If no "?>" is found, nothing is removed. Text such as "<?xml-stylesheet"
						// fails the whitespace test and is kept.
						for (int i = 6; i < tagValue.Length - 1; i++) // we don't need to check the very last char because ?> is a 2-byte sequence
						{
							if ((tagValue[i - 1] == '?') && tagValue[i] == '>')
							{
								string stripped = tagValue.ToString(i + 1, tagValue.Length - i - 1).Trim();
								tagValue.Length = 0;
								tagValue.Append(stripped);
								break;
							}
						}
					}
					break;

				// date
				case SqlType.Date:
				// datetime2
				case SqlType.DateTime2:
					// Both date and datetime2 get the full date and time with seven fractional
					// digits.
					successfulCast = true;
				{
					if (value is DateTime)
						tagValue.Append(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffff"));
					else if (value is SqlDateTime)
						tagValue.Append(((SqlDateTime)value).Value.ToString("yyyy-MM-ddTHH:mm:ss.fffffff"));
					else
						successfulCast = false;
					break;
				}
				// time, stored as a timespan
				case SqlType.Time:
					// The ticks become a DateTime on day one so that a time-of-day format can be
					// used; 1h30m gives "01:30:00.0000000". A span of 25h prints as
					// "01:00:00.0000000", and a negative span throws from the DateTime
					// constructor.
					successfulCast = true;
					{
						if (value is TimeSpan)
							tagValue.Append(new DateTime(((TimeSpan)value).Ticks).ToString("HH:mm:ss.fffffff"));
						else
							successfulCast = false;
						break;
					}

				// datetimeoffset. The DateTimeOffset type isn't supported by the XmlSerializer so we store it as a string.
				case SqlType.DateTimeOffset:
					// Values other than SDGDateTimeOffset are formatted with a "zzz" offset such
					// as "+01:00".
					successfulCast = true;
					if (value is SDGDateTimeOffset)
						tagValue.Append(((SDGDateTimeOffset)value).ToXmlString(7));
					else
						tagValue.Append(string.Format("{0:yyyy-MM-ddTHH:mm:ss.fffffff zzz}", value));
					break;

				// binary
				case SqlType.Binary:

				// image
				case SqlType.Image:

				// varbinary
				case SqlType.VarBinary:
					// Bytes are written as base64, so 1, 2, 3 becomes "AQID". Any other runtime
					// type fails the cast.
					successfulCast = true;
					if (value is SqlBytes)
						tagValue.Append(Convert.ToBase64String(((SqlBytes) value).Value));
					else if (value is SqlBinary)
						tagValue.Append(Convert.ToBase64String(((SqlBinary) value).Value));
					else if (value is byte[])
						tagValue.Append(Convert.ToBase64String((byte[]) value));
					else
						successfulCast = false;
					break;

				// char
				case SqlType.Char:

				// nchar
				case SqlType.NChar:

				// ntext
				case SqlType.NText:

				// nvarchar
				case SqlType.NVarChar:

				// text
				case SqlType.Text:

				// varchar
				case SqlType.VarChar:
					successfulCast = true;
					{
						string stringValue = value.ToString();
						// A string holding characters that XML can't carry is base64-encoded as a
						// whole. Any other string has only &, < and > replaced, so a<b&c becomes
						// a&lt;b&amp;c and quotes pass through unchanged.
						if (StringNeedsEscaping(stringValue))
						{
							// we need to indicate that this string is base64 encoded, otherwise the string wouldn't
							// be escaped properly in the XML

							attribs |= SparseXmlAttributes.XmlnsSqltypes;
							// This attribute uses the sqltypes prefix, which is why that flag is
							// set on the line above.
							tagAttributes.Append(" sqltypes:base64Encoded=\"true\" ");

							byte[] buffer;
							// For single-byte types, each char keeps only its low byte, so U+00E9
							// becomes 0xE9 and U+0141 becomes 0x41. Unicode types use UTF-16
							// little-endian, with two bytes per char.
							if (sqlType == SqlType.Text || sqlType == SqlType.Char || sqlType == SqlType.VarChar)
							{
								buffer = new byte[stringValue.Length];
								for (int i = 0; i < stringValue.Length; i++)
									buffer[i] = (byte) (stringValue[i] & 0xFF);
							}
							else
								buffer = Encoding.Unicode.GetBytes(stringValue);
							tagValue.Append(Convert.ToBase64String(buffer));
						}
						else
						{
							// escape manually
							foreach (char c in stringValue)
							{
								// See 'Predefined XML entities' at http://en.wikipedia.org/wiki/List_of_XML_and_HTML_character_entity_references
								if (c == '&')
									tagValue.Append("&amp;");
								else if (c == '<')
									tagValue.Append("&lt;");
								else if (c == '>')
									tagValue.Append("&gt;");
								else
									tagValue.Append(c);
							}
						}
						break;
					}

				// float
				case SqlType.Float:
				// real
				case SqlType.Real:
					// The value's runtime type, not the declared float or real, picks the
					// converter, so a double in a real column is still written with the double
					// converter.
					successfulCast = true;
					if (value is float)
						tagValue.Append(s_FloatTypeConverter.ConvertToInvariantString((float)value));
					else if (value is double)
						tagValue.Append(s_DoubleTypeConverter.ConvertToInvariantString((double)value));
					else if (value is SqlSingle)
						tagValue.Append(s_FloatTypeConverter.ConvertToInvariantString(((SqlSingle)value).Value));
					else if (value is SqlDouble)
						tagValue.Append(s_DoubleTypeConverter.ConvertToInvariantString(((SqlDouble)value).Value));
					else
						successfulCast = false;

					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			if (!successfulCast)
				throw new ArgumentException("Could not convert type into xml");
		}

		private static bool StringNeedsEscaping(string input)
		{
			foreach (char c in input)
			{
				if (c < '\x0020')
				{
					if (c != '\t' && c != '\n' && c != '\r')
						return true;
				}
				else
				{
					if (c >= '\xD800' && c <= '\xDFFF' || c >= '\xFFFE')
						return true;
				}
			}
			return false;
		}
	}
}
