/*
 * Builds the display text of a SQL type, which is the name followed by any size suffix. The input
 * can be a parameter, a scalar, or a raw name plus a size. Negative size fields count as absent.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class TypeFormatter
    {
        public static string FormatDataType(IParameterCandidate param)
        {
            return FormatDataType(param.TypeName, param.ScalarDataTypeSize);
        }

        public static string FormatDataType(IScalar scalar)
        {
            // A scalar without a data type formats as an empty string.
            if (scalar.DataType == null)
            {
                return String.Empty;
            }
            return FormatDataType(scalar.DataType.CompletionText, scalar.ScalarDataTypeSize);
        }

        public static string FormatDataType(string name, IScalarDataTypeSize scalarDataTypeSize)
        {
            var sizeInfo = GetScalarSizeInfo(name, scalarDataTypeSize);
            return String.Format("{0}{1}", name, sizeInfo);
        }

        /// <summary>
        /// Length wins when the type takes one and Length is non-negative, and 32767 is written as
        /// max. Otherwise precision and scale give "(p, s)", so 10 and 2 give "(10, 2)"; precision
        /// alone gives "(p)"; and anything else adds nothing.
        /// </summary>
        static string GetScalarSizeInfo(string typeName, IScalarDataTypeSize scalarDataTypeSize)
        {
            var hasLength = Datatype.TypeHasLength(Datatype.GetSqlType(typeName)) && scalarDataTypeSize.Length >= 0;
            if (hasLength)
            {
                var lengthString = scalarDataTypeSize.Length == 32767 ? "max" : scalarDataTypeSize.Length.ToString();
                return string.Format("({0})", lengthString);
            }
            var hasPrecisionAndScale = scalarDataTypeSize.Precision >= 0 && scalarDataTypeSize.Scale >= 0;
            if (hasPrecisionAndScale)
            {
                return string.Format("({0}, {1})", scalarDataTypeSize.Precision, scalarDataTypeSize.Scale);
            }
            var hasPrecision = scalarDataTypeSize.Precision >= 0;
            if (hasPrecision)
            {
                return string.Format("({0})", scalarDataTypeSize.Precision);
            }
            return string.Empty;
        }
    }
}
