namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// The datatype of a column, an attribute or an argument. Types with size options have their
    /// own subclasses; the other built-in types are plain Datatype objects.
    /// </summary>
    public class Datatype
    {
        public Datatype(OracleType oracleType)
        {
            OracleType = oracleType;
        }

        public OracleType OracleType { get; }

        /// <summary>
        /// Data length in bytes, or in characters for character types measured in characters.
        /// </summary>
        public int Length { get; internal set; }

        public bool IsXML
        {
            get { return OracleType == OracleType.XmlType; }
        }

        public bool IsOpaque
        {
            get { return OracleType == OracleType.Opaque; }
        }

        /// <summary>
        /// True when both have the same Oracle type and, for object types, name the same type.
        /// </summary>
        public static bool AreSame(Datatype left, Datatype right)
        {
            if (left.OracleType != right.OracleType || left.GetType() != right.GetType())
            {
                return false;
            }
            var leftObject = left as ObjectDatatype;
            var rightObject = right as ObjectDatatype;
            return leftObject == null || (leftObject.TypeSchema == rightObject.TypeSchema && leftObject.TypeName == rightObject.TypeName);
        }

        /// <summary>
        /// True when values of the two types can be compared with each other: both in the same
        /// family (character, numeric, date and time, binary), or of one and the same type.
        /// </summary>
        public static bool CanCompare(Datatype left, Datatype right)
        {
            if (left == null || right == null)
            {
                return false;
            }
            var leftFamily = GetFamily(left.OracleType);
            return leftFamily != 0 ? leftFamily == GetFamily(right.OracleType) : AreSame(left, right);
        }

        /// <summary>
        /// True when every value of the other type fits in this one without loss, for two types
        /// that are the same (see AreSame).
        /// </summary>
        public virtual bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            switch (OracleType)
            {
                case OracleType.Raw:
                case OracleType.URowID:
                    return Length >= other.Length;
                default:
                    return true;
            }
        }

        private static int GetFamily(OracleType type)
        {
            switch (type)
            {
                case OracleType.Char:
                case OracleType.NChar:
                case OracleType.Varchar2:
                case OracleType.NVarchar2:
                case OracleType.Long:
                    return 1;
                case OracleType.Number:
                case OracleType.Float:
                case OracleType.BinaryFloat:
                case OracleType.BinaryDouble:
                    return 2;
                case OracleType.Date:
                case OracleType.Timestamp:
                case OracleType.TimestampTZ:
                case OracleType.TimestampLTZ:
                    return 3;
                case OracleType.Raw:
                case OracleType.LongRaw:
                    return 4;
                case OracleType.Clob:
                case OracleType.NClob:
                    return 5;
                case OracleType.RowID:
                case OracleType.URowID:
                    return 6;
                default:
                    return 0;
            }
        }

        public override string ToString()
        {
            return OracleType.ToString();
        }
    }
}
