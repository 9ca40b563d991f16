/*
 * Holds one column value read from an insert statement: the raw text, the numeric type code it
 * came with, and sign and null flags. The constructor maps a few type codes to a built-in SQL data
 * type, and any other code becomes SqlVariant. Text that arrives in pieces is joined through
 * Append, and Value always returns the text built so far. Equals and GetHashCode compare every
 * field, so a value can be used as a dictionary key.
 */
using System;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    internal struct ColumnValue
    {
        public readonly int Type;
        private readonly string m_StringValue;
        private StringBuilder m_StringBuilderValue;
        public readonly bool IsNegative;
        public readonly bool IsNull;

        public BuiltInDataType BuiltInDataType;
        public int? MaxByteLength;
        public int? Precision;
        public int? Scale;
        public string Collation;

        public string Value
        {
            get
            {
                return m_StringBuilderValue == null ? m_StringValue : m_StringBuilderValue.ToString();
            }
        }

        /// <summary>
        /// Chaining to this() zeroes every field first, so MaxByteLength, Precision, Scale and
        /// Collation start as null.
        /// </summary>
        public ColumnValue(int type, bool isNegative, bool isNull, string value) : this()
        {
            Type = type;
            IsNegative = isNegative;
            IsNull = isNull;
            m_StringValue = value;

            // Every code not listed below falls to the default branch and gets SqlVariant.
            switch (type)
            {
                case 725:
                    BuiltInDataType = BuiltInDataType.BigInt;
                    break;
                case 976:
                    BuiltInDataType = BuiltInDataType.NVarChar;
                    break;
                case 804:
                    BuiltInDataType = BuiltInDataType.Int;
                    break;
                case 1290:
                    BuiltInDataType = BuiltInDataType.SmallInt;
                    break;
                case 1291:
                    BuiltInDataType = BuiltInDataType.TinyInt;
                    break;
                case 1218:
                    BuiltInDataType = BuiltInDataType.Float;
                    break;
                default:
                    BuiltInDataType = BuiltInDataType.SqlVariant;
                    break;
            }
        }

        /// <summary>
        /// The first call copies the original text into a new builder, and later calls append to
        /// that builder; for example, "ab" then Append("c") then Append("d") gives a Value of
        /// "abcd". Because this is a struct, callers should keep the returned copy, which shares
        /// the same builder.
        /// </summary>
        public ColumnValue Append(string value)
        {
            if (m_StringBuilderValue != null)
            {
                m_StringBuilderValue.Append(value);
            }
            else
            {
                m_StringBuilderValue = new StringBuilder(m_StringValue).Append(value);
            }
            return this;
        }
        
        public bool Equals(ColumnValue other)
        {
            // Builders compare by reference, so two values with the same text built separately are
            // not equal.
            return Equals(other.m_StringValue, m_StringValue) && Equals(other.m_StringBuilderValue, m_StringBuilderValue) && other.Type == Type && other.IsNegative.Equals(IsNegative) && other.IsNull.Equals(IsNull) && Equals(other.BuiltInDataType, BuiltInDataType) && other.MaxByteLength.Equals(MaxByteLength) && other.Precision.Equals(Precision) && other.Scale.Equals(Scale) && Equals(other.Collation, Collation);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj.GetType() != typeof(ColumnValue))
            {
                return false;
            }
            return Equals((ColumnValue)obj);
        }

        /// <summary>
        /// Multiplying by 397 inside unchecked lets overflow wrap silently, and null parts add 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = (m_StringValue != null ? m_StringValue.GetHashCode() : 0);
                result = (result * 397) ^ (m_StringBuilderValue != null ? m_StringBuilderValue.GetHashCode() : 0);
                result = (result * 397) ^ Type;
                result = (result * 397) ^ IsNegative.GetHashCode();
                result = (result * 397) ^ IsNull.GetHashCode();
                result = (result * 397) ^ BuiltInDataType.GetHashCode();
                result = (result * 397) ^ (MaxByteLength.HasValue ? MaxByteLength.Value : 0);
                result = (result * 397) ^ (Precision.HasValue ? Precision.Value : 0);
                result = (result * 397) ^ (Scale.HasValue ? Scale.Value : 0);
                result = (result * 397) ^ (Collation != null ? Collation.GetHashCode() : 0);
                return result;
            }
        }

    }
}
