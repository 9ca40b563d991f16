/*
 * Holds one typed extended-property value together with its SQL type metadata (type name, type
 * enum, size, precision and scale), and reads it from or writes it to a binary stream. The reading
 * constructor takes a format version: at 9.1 or above the metadata header precedes the value, and
 * below that the metadata is inferred from the value afterwards. Serialize always writes the
 * header first, then a one-byte tag followed by the value's payload. CompareWith lazily checks
 * type, then precision or scale, then the value, and stops at the first mismatch; Equals only asks
 * whether any mismatch exists. GetSQLTypeString and GetSQLValue turn the stored metadata and value
 * into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ExtendedPropertyValue
    {
        /// <summary>
        /// Set only by the constructors; may be null, and is then shown as "NULL" by ToString.
        /// </summary>
        readonly object m_Value;

        internal object Value
        {
            get { return m_Value; }
        }

        public override string ToString()
        {
            if (Value != null)
                return Value.ToString();

            return "NULL";
        }

        readonly int m_Scale;
        readonly int m_Precision;
        readonly int m_DefinedSize;
        readonly string m_TypeName;
        readonly SqlType m_SqlType;

        /// <summary>
        /// True only for a non-null value whose type is neither NVarchar nor Varchar, so a null or
        /// a string-typed value never counts as needing a variable.
        /// </summary>
        internal bool RequiresVariable
        {
            get {
                return SqlType != SqlType.NVarchar && SqlType != SqlType.Varchar && Value != null;
            }
        }

        public string TypeName
        {
            get { return m_TypeName; }
        }

        public SqlType SqlType
        {
            get { return m_SqlType; }
        }

        public int DefinedSize
        {
            get { return m_DefinedSize; }
        }

        public int Precision
        {
            get { return m_Precision; }
        }

        public int Scale
        {
            get { return m_Scale; }
        }

        /// <summary>
        /// Stores the arguments as given, with no checks, so the metadata need not match the
        /// value's runtime type.
        /// </summary>
        public ExtendedPropertyValue(object value, int scale, int precision, int definedSize, string typeName, SqlType type)
        {
            m_Value = value;
            m_Scale = scale;
            m_Precision = precision;
            m_DefinedSize = definedSize;
            m_TypeName = typeName;
            m_SqlType = type;
        }

        public ExtendedPropertyValue(NullableBinaryReader reader, float version)
        {
            // The metadata header is read only for format 9.1 or above; older streams begin
            // directly with the value tag.
            if (version >= 9.1f)
            {

                m_Scale = reader.ReadInt32();
                m_Precision = reader.ReadInt32();
                m_DefinedSize = reader.ReadInt32();
                m_TypeName = reader.ReadString();
                m_SqlType = (SqlType)reader.ReadSByte();
            }
            else
            {
                // Marks the metadata as unknown so that the block after the switch fills it in
                // from the value.
                m_SqlType = SqlType.Other;
            }

            // One tag byte selects how the payload is read; the tag numbers must match the ones
            // Serialize writes.
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0:	// null
                    m_Value = null;
                    break;
                case 1:	// string
                    m_Value = reader.ReadString();
                    break;
                case 2:	// int
                    m_Value = reader.ReadInt32();
                    break;
                case 3:	// long
                    m_Value = reader.ReadInt64();
                    break;
                case 4:	// bool
                    m_Value = reader.ReadBoolean();
                    break;
                case 5:	// datetime
                    // Dates are carried as OLE Automation doubles, the inverse of ToOADate in
                    // Serialize.
                    m_Value = DateTime.FromOADate(reader.ReadDouble());
                    break;
                case 6:	// decimal
                    m_Value = reader.ReadDecimal();
                    break;
                case 7:	// double
                    m_Value = reader.ReadDouble();
                    break;
                case 8:	// Single
                    m_Value = reader.ReadSingle();
                    break;
                case 9:	// Int16
                    m_Value = reader.ReadInt16();
                    break;
                case 10:	// Byte
                    m_Value = reader.ReadByte();
                    break;
                case 11:	// Binary
                    // Binary data is prefixed with its length as a 32-bit integer.
                    var bytesLength = (reader.ReadInt32());
                    m_Value = reader.ReadBytes(bytesLength);
                    break;
                case 12:	// Guid
                    // A Guid is always exactly 16 raw bytes with no length prefix.
                    m_Value = new Guid(reader.ReadBytes(16));
                    break;
                case 13:	// SqlVariant
                    // This tag carries its own metadata and overwrites whatever type and scale the
                    // header set; the type name becomes the enum member's name and the value stays
                    // a string.
                    m_SqlType = (SqlType)reader.ReadSByte();
                    m_TypeName = SqlType.ToString();
                    // The byte is reinterpreted as signed before widening, so for example 0xFF
                    // becomes a scale of -1.
                    m_Scale = (sbyte)reader.ReadByte();
                    m_Value = reader.ReadString();
                    break;
                case 14:	// SqlDecimal, stored as a string
                    m_Value = SqlDecimal.Parse(reader.ReadString());
                    break;
                default:
                    throw new ApplicationException("Invalid extended property type");
            }

            // Runs only for old streams whose type is still Other, so a tag-13 value that set a
            // concrete type keeps it.
            if (version < 9.1f && SqlType == SqlType.Other)
            {
                m_TypeName = SqlScriptsHelper.GetSQLTypeString(Value);
                // A value inferred as varchar is recorded as nvarchar instead.
                if (TypeName == "varchar")
                    m_TypeName = "nvarchar";
                m_SqlType = TypeName == null ? SqlType.Other : Datatype.GetSqlType(TypeName, false);
                m_DefinedSize = 0;
                m_Precision = 0;
                m_Scale = 0;
                // Inferred decimals get precision 18 with scale 0, while every other inferred type
                // gets zeros.
                if (SqlType == SqlType.Decimal)
                    m_Precision = 18;
            }
        }

        public void Serialize(NullableBinaryWriter writer)
        {
            // Header fields are written unconditionally, in the same order the reading constructor
            // expects at version 9.1 or above.
            writer.Write(Scale);
            writer.Write(Precision);
            writer.Write(DefinedSize);
            writer.Write(TypeName);
            writer.Write((sbyte)SqlType);

            // The type tests run in order and the first match picks the tag, so each value gets
            // exactly one tag.
            if (Value == null)
            {
                writer.Write((byte)0);
            }
            else if (Value is string)
            {
                writer.Write((byte)1);
                writer.Write((string)Value);
            }
            else if (Value is int)
            {
                writer.Write((byte)2);
                writer.Write((int)Value);
            }
            else if (Value is long)
            {
                writer.Write((byte)3);
                writer.Write((long)Value);
            }
            else if (Value is bool)
            {
                writer.Write((byte)4);
                writer.Write((bool)Value);
            }
            else if (Value is DateTime)
            {
                writer.Write((byte)5);
                writer.Write(((DateTime)Value).ToOADate());
            }
            else if (Value is decimal)
            {
                writer.Write((byte)6);
                writer.Write((decimal)Value);
            }
            else if (Value is double)
            {
                writer.Write((byte)7);
                writer.Write((double)Value);
            }
            else if (Value is Single)
            {
                writer.Write((byte)8);
                writer.Write((Single)Value);
            }
            else if (Value is Int16)
            {
                writer.Write((byte)9);
                writer.Write((Int16)Value);
            }
            else if (Value is byte)
            {
                writer.Write((byte)10);
                writer.Write((byte)Value);
            }
            else if (Value is byte[])
            {
                var array = Value as byte[];
                writer.Write((byte)11);
                // The length is written before the bytes, matching the length-prefixed read for
                // tag 11.
                writer.Write(array.Length);
                writer.Write((byte[])array);
            }
            else if (Value is Guid)
            {
                var guid = ((Guid)Value).ToByteArray();
                writer.Write((byte)12);
                writer.Write(guid);
            }
            else if (Value is SqlDecimal)
            {
                // SqlDecimal is written as its string form, and the reader parses it back with
                // SqlDecimal.Parse.
                writer.Write((byte)14);
                writer.Write(Value.ToString());

            }
            else
            {
                // Any other runtime type, including DBNull, makes serialization fail here.
                throw new ApplicationException("The extended property data type [" + Value.GetType() + "] is not supported");
            }
        }

        /// <summary>
        /// Any() stops the lazy comparison at the first difference it finds.
        /// </summary>
        public static bool Equals(ExtendedPropertyValue o1, ExtendedPropertyValue o2, Options options)
        {
            return !CompareWith(o1, o2, options).Any();
        }

        /// <summary>
        /// Yields at most one difference, because every branch that yields ends the iterator
        /// straight away. Types are compared first, then precision and scale, then the value.
        /// </summary>
        public static IEnumerable<EqualityDifference> CompareWith(ExtendedPropertyValue o1, ExtendedPropertyValue o2, Options options)
        {
            // For Other, an unset zero, or ClrType, the enum alone does not identify the type, so
            // the type names are compared under the options instead.
            if (o1.SqlType == SqlType.Other || o1.SqlType == (SqlType)0
                    || o1.SqlType == SqlType.ClrType)
            {
                if (!Utils.IdenticalStrings(o2.TypeName, o1.TypeName, options))
                {
                    yield return o1.Difference("Type name", x => x.TypeName, o2);
                    yield break;
                }
            }
            else
            {
                if (o1.SqlType != o2.SqlType)
                {
                    yield return o1.Difference("Type", x => x.SqlType, o2);
                    yield break;
                }
            }

            // Precision and scale matter only for decimal and numeric; for other types they are
            // ignored even if they differ.
            if (o1.SqlType == SqlType.Decimal || o1.SqlType == SqlType.Numeric)
            {
                if (o1.Precision != o2.Precision)
                {
                    yield return o1.Difference(x => x.Precision, o2);
                    yield break;
                }

                if (o1.Scale != o2.Scale)
                {
                    yield return o1.Difference(x => x.Scale, o2);
                    yield break;
                }
            }

            // For these time types only the scale (fractional digits) is compared.
            if (o1.SqlType == SqlType.DateTime2 || o1.SqlType == SqlType.DateTimeOffset || o1.SqlType == SqlType.Time)
            {
                if (o1.Scale != o2.Scale)
                {
                    yield return o1.Difference(x => x.Scale, o2);
                    yield break;
                }
            }

            // Null and DBNull count as the same absent value, so a null on one side and DBNull on
            // the other are equal.
            if ((o1.Value == null) || (o1.Value is DBNull))
            {
                if (!((o2.Value == null) || (o2.Value is DBNull)))
                {
                    yield return o1.Difference(x => x.Value, o2);
                    yield break;
                }
            }
            else
            {
                if (((o2.Value == null) || (o2.Value is DBNull)))
                {
                    yield return o1.Difference(x => x.Value, o2);
                    yield break;
                }
                // If either side is a byte array, both must be arrays with equal contents; an
                // array against a non-array is a difference.
                if (o1.Value is byte[] || o2.Value is byte[])
                {
                    if (!(o2.Value is byte[]) || !(o1.Value is byte[]) ||
                            !new ByteArrayComparer().Equals((byte[])o1.Value, (byte[])o2.Value))
                    {
                        yield return o1.Difference(x => x.Value, o2);
                        yield break;
                    }
                }
                else if (o1.Value is string && o2.Value is string)
                {
                    // Strings are compared as free text under the options rather than by ordinal
                    // equality.
                    if (!Utils.IdenticalFreeText((string)o1.Value, (string)o2.Value, options))
                    {
                        yield return o1.Difference(x => x.Value, o2);
                        yield break;
                    }
                }
                else
                {
                    // The remaining values are compared through IComparable.CompareTo.
                    IComparable ob1 = (IComparable)o1.Value;
                    IComparable ob2 = (IComparable)o2.Value;

                    EqualityDifference difference = null;

                    try
                    {
                        // CompareTo on mismatched boxed types throws; for example, Int32 5 against
                        // Int64 5 raises ArgumentException instead of returning 0.
                        if (ob1.CompareTo(ob2) != 0)
                        {
                            difference = o1.Difference(x => x.Value, o2);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        // A thrown ArgumentException is reported as a "Compare exception"
                        // difference carrying the exception message, not as a value mismatch.
                        difference = new EqualityDifference("Compare exception", ex.Message, null).AddContext(typeof(ExtendedPropertyValue).Name, (string)null);
                    }

                    if (difference != null)
                    {
                        yield return difference;
                        yield break;
                    }
                }
            }
        }

        EqualityDifference Difference(string propertyName, object valueIn1=null, object valueIn2=null)
        {
            return new EqualityDifference(propertyName, valueIn1, valueIn2).AddContext(typeof(ExtendedPropertyValue).Name, (string)null);
        }
        
        EqualityDifference Difference<T>(Expression<Func<ExtendedPropertyValue, T>> propertyAccessorExpression, ExtendedPropertyValue other)
        {
            // Unlike the other two overloads, this one adds no ExtendedPropertyValue context to
            // the difference.
            return EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other);
        }

        EqualityDifference Difference<T>(string name, Expression<Func<ExtendedPropertyValue, T>> expr, ExtendedPropertyValue other)
        {
            return  EqualityDifferenceFactory.Difference(name, expr, this, other).AddContext(typeof(ExtendedPropertyValue).Name, (string)null);
        }

        /// <summary>
        /// Builds the SQL type text from TypeName plus a suffix chosen by SqlType; for example,
        /// decimal with precision 18 and scale 2 gives "decimal (18, 2)".
        /// </summary>
        public string GetSQLTypeString()
        {
            var strBuilder = new StringBuilder();
            strBuilder.Append(TypeName);
            switch (SqlType)
            {
                case SqlType.Decimal:
                case SqlType.Numeric:
                    strBuilder.Append(" (");
                    strBuilder.Append(Precision);
                    strBuilder.Append(", ");
                    strBuilder.Append(Scale);
                    strBuilder.Append(")");
                    break;
                case SqlType.Time:
                case SqlType.DateTime2:
                case SqlType.DateTimeOffset:
                    // A scale of 7 is the SQL Server default for these types and is left out, so
                    // datetime2 with scale 3 gives "datetime2 (3)" but with scale 7 gives just
                    // "datetime2".
                    if (Scale != 7)
                    {
                        strBuilder.Append(" (");
                        strBuilder.Append(Scale);
                        strBuilder.Append(")");
                    }
                    break;
                default:
                    if (SqlType.HasLength())
                    {
                        strBuilder.Append(" (");
                        // A size of zero or less is written as max, so an nvarchar with
                        // DefinedSize 0 gives "nvarchar (max)".
                        strBuilder.Append(DefinedSize > 0 ? DefinedSize.ToString() : "max");
                        strBuilder.Append(")");
                    }
                    break;
            }

            return strBuilder.ToString();
        }

        public string GetSQLValue()
        {
            // For Varchar, embedded single quotes are doubled inside the added quotes; for
            // example, O'Neil becomes 'O''Neil'.
            if (SqlType == SqlType.Varchar) // append the quotes for replacing in the source
            {
                return string.Format("'{0}'", Value.ToString().Replace("'", "''"));
            }

            return SqlScriptsHelper.SQLValue(Value);
        }
    }
}
