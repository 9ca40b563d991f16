using System.Text.RegularExpressions;

namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// Maps an Oracle type name, as the data dictionary or a script writes it, to its OracleType.
    /// Sizes in brackets are ignored, so "TIMESTAMP(6) WITH TIME ZONE" gives TimestampTZ. A name
    /// that is no built-in type (an object type) gives Other.
    /// </summary>
    public static class OracleTypeParser
    {
        private static readonly Regex s_Brackets = new Regex(@"\([^)]*\)");
        private static readonly Regex s_Spaces = new Regex(@"\s+");

        public static OracleType GetOracleType(string typeName)
        {
            if (typeName == null)
            {
                return OracleType.Other;
            }
            var name = s_Spaces.Replace(s_Brackets.Replace(typeName, " "), " ").Trim().ToUpperInvariant();
            switch (name)
            {
                case "VARCHAR2":
                case "VARCHAR":
                case "CHARACTER VARYING":
                case "CHAR VARYING":
                    return OracleType.Varchar2;
                case "NVARCHAR2":
                case "NATIONAL CHARACTER VARYING":
                case "NATIONAL CHAR VARYING":
                case "NCHAR VARYING":
                    return OracleType.NVarchar2;
                case "CHAR":
                case "CHARACTER":
                    return OracleType.Char;
                case "NCHAR":
                case "NATIONAL CHARACTER":
                case "NATIONAL CHAR":
                    return OracleType.NChar;
                case "NUMBER":
                case "NUMERIC":
                case "DECIMAL":
                case "DEC":
                case "INTEGER":
                case "INT":
                case "SMALLINT":
                    return OracleType.Number;
                case "FLOAT":
                case "REAL":
                case "DOUBLE PRECISION":
                    return OracleType.Float;
                case "BINARY_FLOAT":
                    return OracleType.BinaryFloat;
                case "BINARY_DOUBLE":
                    return OracleType.BinaryDouble;
                case "DATE":
                    return OracleType.Date;
                case "TIMESTAMP":
                    return OracleType.Timestamp;
                case "TIMESTAMP WITH TIME ZONE":
                    return OracleType.TimestampTZ;
                case "TIMESTAMP WITH LOCAL TIME ZONE":
                    return OracleType.TimestampLTZ;
                case "INTERVAL YEAR TO MONTH":
                    return OracleType.IntervalYear;
                case "INTERVAL DAY TO SECOND":
                    return OracleType.IntervalDay;
                case "RAW":
                    return OracleType.Raw;
                case "LONG":
                    return OracleType.Long;
                case "LONG RAW":
                    return OracleType.LongRaw;
                case "ROWID":
                    return OracleType.RowID;
                case "UROWID":
                    return OracleType.URowID;
                case "CLOB":
                    return OracleType.Clob;
                case "NCLOB":
                    return OracleType.NClob;
                case "BLOB":
                    return OracleType.Blob;
                case "BFILE":
                    return OracleType.BFile;
                case "MLSLABEL":
                    return OracleType.MlsLabel;
                case "XMLTYPE":
                case "SYS.XMLTYPE":
                case "PUBLIC.XMLTYPE":
                    return OracleType.XmlType;
                case "OPAQUE":
                    return OracleType.Opaque;
                default:
                    return OracleType.Other;
            }
        }
    }
}
