using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    /// <summary>
    /// How a column's data gets from its type in the target (its current type) to its type in
    /// the source (the new one). Format strings take the old column as {0} and, where the function
    /// needs a format mask, the mask as {1}.
    /// </summary>
    internal static class DatatypeConversions
    {
        /// <summary>
        /// Implicit: ALTER TABLE MODIFY keeps every value (same type, same or wider range).
        /// Explicit: the data must be copied through a conversion function or may be cut.
        /// None: Oracle offers no conversion.
        /// </summary>
        public static ConversionType GetConversionType(Datatype source, Datatype target, IObjectMapper mapper)
        {
            if (Datatype.AreSame(source, target))
                return source.HasGreaterOrEqualRangeThan(target) ? ConversionType.Implicit : ConversionType.Explicit;
            if (Datatype.CanCompare(source, target) || GetConversionFunction(source, target, mapper, out _) != null)
                return ConversionType.Explicit;
            return ConversionType.None;
        }

        /// <summary>
        /// The function that converts the old value, or null when none applies. require is null
        /// when there is no function, true when the function needs a format mask.
        /// </summary>
        public static string GetConversionFunction(Datatype source, Datatype target, IObjectMapper mapper, out bool? require)
        {
            require = null;
            var from = Family(target.OracleType);
            var to = Family(source.OracleType);
            if (from == to)
                return null;

            string function = null;
            if (to == 'N' && from == 'C')
                function = "TO_NUMBER({0}{1})";
            else if (to == 'C' && (from == 'N' || from == 'D'))
                function = "TO_CHAR({0}{1})";
            else if (to == 'D' && from == 'C')
                function = source.OracleType == OracleType.Date ? "TO_DATE({0}{1})" : "TO_TIMESTAMP({0}{1})";
            else if (to == 'L' && from == 'C')
                function = source.OracleType == OracleType.NClob ? "TO_NCLOB({0})" : "TO_CLOB({0})";

            if (function != null)
                require = to == 'D';
            return function;
        }

        /// <summary>
        /// For a narrower type of the same kind, the function that cuts the old value to fit, with
        /// the old column as {0}; otherwise null.
        /// </summary>
        public static string GetPercisonScaleConversionFunction(Datatype source, Datatype target, IObjectMapper mapper)
        {
            if (source is Number newNumber && target is Number oldNumber)
            {
                if (newNumber.Scale != null && (oldNumber.Scale == null || newNumber.Scale < oldNumber.Scale))
                    return "ROUND({0}, " + newNumber.Scale + ")";
                return null;
            }
            if (source is Character && target is Character && source.Length < target.Length)
                return "SUBSTR({0}, 1, " + source.Length + ")";
            return null;
        }

        /// <summary>
        /// Warns when a changed column's values may be cut (narrower type of the same kind) or
        /// must be in a form the conversion function reads (text to number or date).
        /// </summary>
        public static void AddConversionWarnings(ISchemaObjectDifference parent, ColumnDifference difference, WarningCollection warnings)
        {
            if (difference.ComparisonStatus != ComparisonStatus.Different || difference.ObjectInSource == null || difference.ObjectInTarget == null)
                return;
            var source = difference.ObjectInSource.Datatype;
            var target = difference.ObjectInTarget.Datatype;
            if (Datatype.AreSame(source, target))
            {
                if (!source.HasGreaterOrEqualRangeThan(target))
                    warnings.Add(WarningType.PossibleDataTruncation, parent, difference.ObjectInTarget, DatatypeScripter.ScriptDatatype(source));
            }
            else if (Family(target.OracleType) == 'C' && (Family(source.OracleType) == 'N' || Family(source.OracleType) == 'D'))
            {
                warnings.Add(WarningType.EnsureDataFormat, parent, difference.ObjectInSource, DatatypeScripter.ScriptDatatype(source));
            }
        }

        // C character, N numeric, D date and time, L character LOB, other types '-'.
        private static char Family(OracleType type)
        {
            switch (type)
            {
                case OracleType.Char:
                case OracleType.NChar:
                case OracleType.Varchar2:
                case OracleType.NVarchar2:
                    return 'C';
                case OracleType.Number:
                case OracleType.Float:
                case OracleType.BinaryFloat:
                case OracleType.BinaryDouble:
                    return 'N';
                case OracleType.Date:
                case OracleType.Timestamp:
                case OracleType.TimestampTZ:
                case OracleType.TimestampLTZ:
                    return 'D';
                case OracleType.Clob:
                case OracleType.NClob:
                    return 'L';
                default:
                    return '-';
            }
        }
    }
}
