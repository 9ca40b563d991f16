using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.IO;
using System.Xml;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Implements different methods to serialize simple (atomic) values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The serialized form will vary depending on how this <see cref="ISerializeFormatter"/> has been implemented.
    /// For instance, the <see cref="ZalriLioIniFormatter"/> base implementation stores data in XML format, where each
    /// atomic item will be in the form of:
    /// <code>
    /// &lt;Root&gt;
    ///     &lt;Property&gt;
    ///         &lt;string name="Test"&gt;Hello&lt;/string&gt;
    ///         &lt;int name="Age"&gt;12&lt;/int&gt; 
    ///         &lt;bool name="Switch"&gt;true&lt;/bool&gt; 
    ///     &lt;Property&gt;
    /// &lt;/Root&gt;
    /// </code>	
    /// where <c>string</c>, <c>int</c> and <c>bool</c> are names which we use to refer to the type (in .NET, typically <see cref="System.String" />, <see cref="Int32" /> and <see cref="Boolean" /> respectively).
    /// </para>
    /// </remarks>
    internal static class TypeSerialization
    {
        /// <summary>
        /// Cached so every double and float goes through the same invariant-culture converter,
        /// keeping the text independent of the machine's locale.
        /// </summary>
        private static readonly TypeConverter s_DoubleTypeConverter = TypeDescriptor.GetConverter(typeof(Double));
        private static readonly TypeConverter s_FloatTypeConverter = TypeDescriptor.GetConverter(typeof(Single));
        /// <summary>
        /// Types are compared by reference equality below, so only these exact types match;
        /// subclasses and nullable wrappers fall through to the unsupported case.
        /// </summary>
        private static readonly Type s_DateTimeType = typeof(DateTime);
        private static readonly Type s_SqlBinaryType = typeof(SqlBinary);
        private static readonly Type s_SqlBooleanType = typeof(SqlBoolean);
        private static readonly Type s_SqlByteType = typeof(SqlByte);
        private static readonly Type s_SqlBytesType = typeof(SqlBytes);
        private static readonly Type s_SqlCharsType = typeof(SqlChars);
        private static readonly Type s_SqlDateTimeType = typeof(SqlDateTime);
        private static readonly Type s_SqlDecimalType = typeof(SqlDecimal);
        private static readonly Type s_SqlDoubleType = typeof(SqlDouble);
        private static readonly Type s_SqlGuidType = typeof(SqlGuid);
        private static readonly Type s_SqlInt16Type = typeof(SqlInt16);
        private static readonly Type s_SqlInt32Type = typeof(SqlInt32);
        private static readonly Type s_SqlInt64Type = typeof(SqlInt64);
        private static readonly Type s_SqlMoneyType = typeof(SqlMoney);
        private static readonly Type s_SqlSingleType = typeof(SqlSingle);
        private static readonly Type s_SqlStringType = typeof(SqlString);
        private static readonly Type s_SqlXmlType = typeof(SqlXml);

        /// <summary>
        /// Serializes the specified <see cref="object"/> to a <see cref="String"/>, taking note of the
        /// type to serialize the values, using the formatter.
        /// </summary>
        /// <param name="type">The type to use to do the serialization as.</param>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="result">New serialized result on successful serialization of non-null value, else <c>null</c>.</param>
        /// <returns><c>true</c> if serialization of the type happened successfully, else <c>false</c> if the type is not supported.</returns>
        public static bool Serialize(Type type, object obj, out string result)
        {
            bool handled = true;

            // Initialize out value(s)
            result = null;

            // A null object is reported as unsupported (false) rather than serialized, leaving
            // result null; this differs from a SQL null value, which is written as "Null".
            if (null == obj)
            {
                return false;
            }

            if (type == s_DateTimeType)
            {
                // Ticks keep full precision and avoid culture formats, e.g. midnight on 1 Jan 2000
                // is written as 630822816000000000; Kind is not stored.
                result = ((DateTime)obj).Ticks.ToString();
            }
            else if (type == s_SqlBinaryType)
            {
                SqlBinary sqlBinary = (SqlBinary)obj;
                // Binary payloads are stored as Base64; a SQL null becomes the literal "Null",
                // which can never be valid Base64 output of four-character groups.
                result = sqlBinary.IsNull ? "Null" : Convert.ToBase64String(sqlBinary.Value);
            }
            else if (type == s_SqlBooleanType)
            {
                // SqlBoolean.ToString yields "True", "False" or "Null", all of which
                // SqlBoolean.Parse accepts back.
                result = obj.ToString();
            }
            else if (type == s_SqlByteType)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlBytesType)
            {
                var sqlBytes = (SqlBytes)obj;
                result = sqlBytes.IsNull ? "Null" : Convert.ToBase64String(sqlBytes.Value);
            }
            else if (type == s_SqlCharsType)
            {
                var sqlChars = (SqlChars)obj;

                if (sqlChars.IsNull)
                {
                    result = "Null";
                }
                else
                {
                    // Text values are wrapped in double quotes so an actual string "Null"
                    // ("\"Null\"") stays distinct from the null marker; inner quotes are not
                    // escaped, since Deserialize only strips the first and last character.
                    result = "\"" + new string(sqlChars.Value) + "\"";
                }
            }
            else if (type == s_SqlDateTimeType)
            {
                SqlDateTime sqlDate = (SqlDateTime)obj;
                // Stored as ticks of the converted DateTime, so reading back rounds to SqlDateTime
                // precision the same way again.
                result = sqlDate.IsNull ? "Null" : sqlDate.Value.Ticks.ToString();
            }
            else if (type == s_SqlDecimalType)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlDoubleType)
            {
                var sqlDouble = (SqlDouble)obj;
                // Goes through the converter instead of SqlDouble.ToString so the value text is
                // produced by the cached Double converter.
                result = sqlDouble.IsNull ? "Null" : s_DoubleTypeConverter.ConvertToInvariantString(sqlDouble.Value);
            }
            else if (type == s_SqlGuidType)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlInt16Type)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlInt32Type)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlInt64Type)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlMoneyType)
            {
                result = obj.ToString();
            }
            else if (type == s_SqlSingleType)
            {
                var sqlSingle = (SqlSingle)obj;
                result = sqlSingle.IsNull ? "Null" : s_FloatTypeConverter.ConvertToInvariantString(sqlSingle.Value);
            }
            else if (type == s_SqlStringType)
            {
                var sqlString = (SqlString)obj;
                if (sqlString.IsNull)
                {
                    result = "Null";
                }
                else
                {
                    result = "\"" + sqlString.Value + "\"";
                }
            }
            else if (type == s_SqlXmlType)
            {
                var sqlXml = (SqlXml)obj;
                if (sqlXml.IsNull)
                {
                    result = "Null";
                }
                else
                {
                    result = "\"" + sqlXml.Value + "\"";
                }
            }
            else
            {
                // Any other type is left to the caller; result stays null.
                handled = false;
            }

            return handled;
        }

        /// <summary>
        /// Deserializes the object.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="s">The string value to deserialize from.</param>
        /// <param name="result">The result of the deserialization on successful deserialization of non-null value, else <c>null</c>.</param>
        /// <returns><c>true</c> if deserialization of the type happened successfully, else <c>false</c> if the type is not supported.</returns>
        public static bool Deserialize(Type type, string s, out object result)
        {
            bool handled = true;

            // Initialize out values.
            result = null;

            // Same reference comparison as Serialize, so both methods must list the same types for
            // values to round-trip.
            if (type == s_DateTimeType)
            {
                long sqlDateValue;
                // Ticks are the format this class writes; the DateTime.TryParse fallback accepts
                // hand-written or differently formatted dates, parsed with the current culture.
                if (long.TryParse(s, out sqlDateValue))
                {
                    result = new DateTime(sqlDateValue);
                }
                else
                {
                    DateTime date;
                    if (DateTime.TryParse(s, out date))
                    {
                        result = date;
                    }
                    else
                    {
                        // Unparseable dates report false even though the type is supported, so
                        // callers cannot tell bad text from an unsupported type.
                        handled = false;
                    }
                }
            }
            else if (type == s_SqlBinaryType)
            {
                // Malformed Base64 throws FormatException rather than returning false; a null s
                // also throws here.
                result = s == "Null" ? SqlBinary.Null : new SqlBinary(Convert.FromBase64String(s));
            }
            else if (type == s_SqlBooleanType)
            {
                result = SqlBoolean.Parse(s);
            }
            else if (type == s_SqlByteType)
            {
                result = SqlByte.Parse(s);
            }
            else if (type == s_SqlBytesType)
            {
                result = s == "Null" ? SqlBytes.Null : new SqlBytes(Convert.FromBase64String(s));
            }
            else if (type == s_SqlCharsType)
            {
                if (s == "Null")
                {
                    result = SqlChars.Null;
                }
                else
                {
                    // Strips the surrounding quotes written by Serialize, e.g. "\"ab\"" gives
                    // "ab". A string shorter than two characters cannot hold both quotes and
                    // becomes null; the characters are not checked to be quotes.
                    result = s.Length >= 2 ? new SqlChars(s.Substring(1, s.Length - 2).ToCharArray()) : SqlChars.Null;
                }
            }
            else if (type == s_SqlDateTimeType)
            {
                // Int64.Parse throws on non-numeric text, and SqlDateTime throws if the ticks fall
                // outside its supported date range.
                result = s == "Null" ? SqlDateTime.Null : new SqlDateTime(new DateTime(Int64.Parse(s)));
            }
            else if (type == s_SqlDecimalType)
            {
                result = SqlDecimal.Parse(s);
            }
            else if (type == s_SqlDoubleType)
            {
                // "Null" is checked explicitly for the floating types because they were written
                // via the type converter, not ToString.
                result = s == "Null" ? SqlDouble.Null : SqlDouble.Parse(s);
            }
            else if (type == s_SqlGuidType)
            {
                result = SqlGuid.Parse(s);
            }
            else if (type == s_SqlInt16Type)
            {
                result = SqlInt16.Parse(s);
            }
            else if (type == s_SqlInt32Type)
            {
                result = SqlInt32.Parse(s);
            }
            else if (type == s_SqlInt64Type)
            {
                result = SqlInt64.Parse(s);
            }
            else if (type == s_SqlMoneyType)
            {
                result = SqlMoney.Parse(s);
            }
            else if (type == s_SqlSingleType)
            {
                result = s == "Null" ? SqlSingle.Null : SqlSingle.Parse(s);
            }
            else if (type == s_SqlStringType)
            {
                if (s == "Null")
                {
                    result = SqlString.Null;
                }
                else
                {
                    result = s.Length >= 2 ? new SqlString(s.Substring(1, s.Length - 2)) : SqlString.Null;
                }
            }
            else if (type == s_SqlXmlType)
            {
                if (s == "Null")
                {
                    result = SqlXml.Null;
                }
                else if (s.Length >= 2)
                {
                    // The XML reader is created on the unquoted content; ill-formed XML surfaces
                    // when SqlXml consumes the reader, not here.
                    XmlReader reader = XmlReader.Create(new StringReader(s.Substring(1, s.Length - 2)));
                    result = new SqlXml(reader);
                }
                else
                {
                    result = SqlXml.Null;
                }
            }
            else
            {
                // Unknown types return false with result null.
                handled = false;
            }

            return handled;
        }
    }
}
