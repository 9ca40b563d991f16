/*
 * Maps SQL type names, including synonyms such as Integer, Dec and RowVersion, to SqlType values,
 * ignoring case. The other helpers use the table to decide whether a name is built in, to restore
 * its canonical casing and to list every known name. Separate checks tell which types take a
 * length, which take precision and scale, and which take precision alone.
 */
using System.Collections.Generic;
using System.Linq;
using StringComparer = System.StringComparer;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    public static class Datatype
    {
        /// <summary>
        /// Keys are the canonical spellings, and lookups ignore case, so "NVARCHAR" and "nvarchar"
        /// both find NVarchar. Several names share one value, and types without a specific member,
        /// such as Geography and Cursor, map to SqlType.Other.
        /// </summary>
        private static readonly Dictionary<string, SqlType> s_SqlTypeStrings = new Dictionary<string, SqlType>(40, StringComparer.OrdinalIgnoreCase)
            {
                {"BigInt", SqlType.Integer64},
                {"Binary", SqlType.Binary},
                {"Bit", SqlType.Boolean},
                {"Char", SqlType.Char},
                {"Character", SqlType.Char},
                {"Varchar", SqlType.Varchar},
                {"NChar", SqlType.NChar},
                {"NVarchar", SqlType.NVarchar},
                {"DateTime", SqlType.DateTime},
                {"SmallDateTime", SqlType.SmallDatetime},
                {"Dec", SqlType.Decimal},
                {"Decimal", SqlType.Decimal},
                {"Float", SqlType.Float},
                {"Real", SqlType.Real},
                {"Image", SqlType.Image},
                {"Int", SqlType.Integer32},
                {"Integer", SqlType.Integer32},
                {"Money", SqlType.Money},
                {"SmallMoney", SqlType.SmallMoney},
                {"NText", SqlType.NText},
                {"Text", SqlType.Text},
                {"Smallint", SqlType.Integer16},
                {"Timestamp", SqlType.Timestamp},
                {"RowVersion", SqlType.Timestamp},
                {"TinyInt", SqlType.Byte},
                {"Varbinary", SqlType.Varbinary},
                {"UniqueIdentifier", SqlType.Guid},
                {"Numeric", SqlType.Numeric},
                {"Sql_Variant", SqlType.Variant},
                {"Xml", SqlType.Xml},
                {"Date", SqlType.Date},
                {"Time", SqlType.Time},
                {"DateTime2", SqlType.DateTime2},
                {"DateTimeOffset", SqlType.DateTimeOffset},
                {"TableType", SqlType.Table},
                {"Table", SqlType.Table},
                {"HierarchyId", SqlType.Other},
                {"Cursor", SqlType.Other},
                {"Geography", SqlType.Other},
                {"Geometry", SqlType.Other},
            };

        /// <summary>
        /// Maps each key to itself, so a case-insensitive lookup returns the spelling stored in the
        /// table.
        /// </summary>
        private static readonly Dictionary<string, string> s_CamelCaseStrings = s_SqlTypeStrings.ToDictionary(x => x.Key, x => x.Key, StringComparer.OrdinalIgnoreCase);

        public static bool TypeHasLength(SqlType type)
        {
            return (type == SqlType.Char ||
                type == SqlType.NChar ||
                type == SqlType.Varchar ||
                type == SqlType.NVarchar ||
                type == SqlType.Binary ||
                type == SqlType.Varbinary);
        }

        public static bool TypeHasPrecisionAndScale(SqlType type)
        {
            return (type == SqlType.Decimal || type == SqlType.Numeric);
        }

        public static bool TypeHasPrecisionOnly(SqlType type)
        {
            return (type == SqlType.DateTimeOffset || type == SqlType.DateTime2 || type == SqlType.Time);
        }

        public static bool IsBuiltInDataType(string typeName)
        {
            return s_SqlTypeStrings.ContainsKey(typeName);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name outside the table, so callers check
        /// IsBuiltInDataType first, as DataTypeCandidateBase does; "bigint" yields "BigInt".
        /// </summary>
        public static string GetCamelCase(string typeName)
        {
            return s_CamelCaseStrings[typeName];
        }

        public static IEnumerable<string> GetAllTypes()
        {
            return s_SqlTypeStrings.Keys;
        }

        /// <summary>
        /// Unknown names give SqlType.Other, the same value used for HierarchyId, Cursor, Geography
        /// and Geometry, so Other alone does not show that a name was recognised.
        /// </summary>
        public static SqlType GetSqlType(string typeName)
        {
            SqlType sqlType;
            return s_SqlTypeStrings.TryGetValue(typeName, out sqlType) ? sqlType : SqlType.Other;
        }
    }
}
