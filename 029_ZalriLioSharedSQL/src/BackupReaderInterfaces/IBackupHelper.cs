/*
 * Translates the backup reader's BackupSqlType values into two forms: a .NET type for holding
 * column values and the lower-case SQL Server type name. A fixed name for the database properties
 * table sits alongside them. Both translators are stateless switch statements over the same enum,
 * so a newly added enum value must be handled in each. If it is missing, the type translator falls
 * back to Object while the name translator throws.
 */
using System;
using System.Data.SqlTypes;
namespace ZalriLio.Shared.SQL.BackupReaderInterfaces
{
    /// <summary>
    /// Holds fixed names shared by the backup reader code and keeps no state.
    /// </summary>
    public static class BackupReaderConstants
    {
        /// <summary>
        /// Returns the same literal on every call, so callers can compare table names against it
        /// directly.
        /// </summary>
        public static string DatabasePropertiesTableName
        {
            get
            {
                return @"SQLServer_DBProperties";
            }
        }
    }
    public static class BackupSqlTypeHelper
    {
        /// <summary>
        /// Picks the CLR type used to hold values of a column of the given SQL type. Several SQL
        /// types have no dedicated mapping here and come back as Object, so callers must handle
        /// values of those columns without a specific type.
        /// </summary>
        public static System.Type BackupSqlTypeToType(BackupSqlType sqlType)
        {
            switch (sqlType)
            {
                case BackupSqlType.sqlBigint:
                    return typeof(Int64);
                case BackupSqlType.sqlBinary:
                    return typeof(Byte[]);
                case BackupSqlType.sqlBit:
                    return typeof(bool);
                case BackupSqlType.sqlChar:
                    return typeof(String);
                // Date, datetime2 and datetimeoffset all map to Object here, unlike datetime,
                // which maps to DateTime.
                case BackupSqlType.sqlDate:
                    return typeof(Object);
                case BackupSqlType.sqlDatetime:
                    return typeof(DateTime);
                case BackupSqlType.sqlDatetime2:
                    return typeof(Object);
                case BackupSqlType.sqlDatetimeOffset:
                    return typeof(Object);
                case BackupSqlType.sqlDecimal:
                    return typeof(Decimal);
                // SQL float is double precision, so this returns the double precision type.
                case BackupSqlType.sqlFloat:
                    return typeof(double);
                case BackupSqlType.sqlImage:
                    return typeof(Byte[]);
                case BackupSqlType.sqlInt:
                    return typeof(int);
                // Built-in CLR column types map to Object.
                case BackupSqlType.sqlInbuiltCLRType:
                    return typeof(Object);
                // Money uses SqlMoney from System.Data.SqlTypes, while numeric and decimal map to
                // Decimal.
                case BackupSqlType.sqlMoney:
                    return typeof(SqlMoney);
                case BackupSqlType.sqlNchar:
                    return typeof(String);
                case BackupSqlType.sqlNtext:
                    return typeof(String);
                case BackupSqlType.sqlNumeric:
                    return typeof(Decimal);
                case BackupSqlType.sqlNvarchar:
                    return typeof(String);
                // From real through varbinary, every case except uniqueidentifier maps to Object.
                case BackupSqlType.sqlReal:
                    return typeof(Object);
                case BackupSqlType.sqlSmalldatetime:
                    return typeof(Object);
                case BackupSqlType.sqlSmallint:
                    return typeof(Object);
                case BackupSqlType.sqlSmallmoney:
                    return typeof(Object);
                case BackupSqlType.sqlSql_variant:
                    return typeof(Object);
                case BackupSqlType.sqlText:
                    return typeof(Object);
                case BackupSqlType.sqlTime:
                    return typeof(Object);
                case BackupSqlType.sqlTimestamp:
                    return typeof(Object);
                case BackupSqlType.sqlTinyint:
                    return typeof(Object);
                case BackupSqlType.sqlUniqueidentifier:
                    return typeof(Guid);
                case BackupSqlType.sqlVarbinary:
                    return typeof(Object);
                case BackupSqlType.sqlVarchar:
                    return typeof(String);
                case BackupSqlType.unknown:
                    return typeof(Object);
                // Xml maps to SqlXml from System.Data.SqlTypes.
                case BackupSqlType.sqlXml:
                    return typeof(SqlXml);
            }
            // Reached only for a value not listed in the switch, such as an integer cast to the
            // enum. It returns Object instead of throwing, unlike BackupSqlTypeToString.
            return typeof(Object);
        }

        /// <summary>
        /// Gives the SQL Server type name for the enum value in lower case; for example,
        /// sqlNvarchar gives nvarchar and sqlInbuiltCLRType gives inbuiltclrtype.
        /// </summary>
        public static string BackupSqlTypeToString(BackupSqlType sqlType)
        {
            switch (sqlType)
            {
                case BackupSqlType.sqlBigint:
                    return @"bigint";
                case BackupSqlType.sqlBinary:
                    return @"binary";
                case BackupSqlType.sqlBit:
                    return @"bit";
                case BackupSqlType.sqlChar:
                    return @"char";
                case BackupSqlType.sqlDate:
                    return @"date";
                case BackupSqlType.sqlDatetime:
                    return @"datetime";
                case BackupSqlType.sqlDatetime2:
                    return @"datetime2";
                case BackupSqlType.sqlDatetimeOffset:
                    return @"datetimeoffset";
                case BackupSqlType.sqlDecimal:
                    return @"decimal";
                case BackupSqlType.sqlFloat:
                    return @"float";
                case BackupSqlType.sqlImage:
                    return @"image";
                case BackupSqlType.sqlInt:
                    return @"int";
                case BackupSqlType.sqlInbuiltCLRType:
                    return @"inbuiltclrtype";
                case BackupSqlType.sqlMoney:
                    return @"money";
                case BackupSqlType.sqlNchar:
                    return @"nchar";
                case BackupSqlType.sqlNtext:
                    return @"ntext";
                case BackupSqlType.sqlNumeric:
                    return @"numeric";
                case BackupSqlType.sqlNvarchar:
                    return @"nvarchar";
                case BackupSqlType.sqlReal:
                    return @"real";
                case BackupSqlType.sqlSmalldatetime:
                    return @"smalldatetime";
                case BackupSqlType.sqlSmallint:
                    return @"smallint";
                case BackupSqlType.sqlSmallmoney:
                    return @"smallmoney";
                // sql_variant is the one case whose text is not its own type name: it is reported
                // as BLOB, in upper case.
                case BackupSqlType.sqlSql_variant:
                    return "BLOB";
                case BackupSqlType.sqlText:
                    return @"text";
                case BackupSqlType.sqlTime:
                    return @"time";
                case BackupSqlType.sqlTimestamp:
                    return @"timestamp";
                case BackupSqlType.sqlTinyint:
                    return @"tinyint";
                case BackupSqlType.sqlUniqueidentifier:
                    return @"uniqueidentifier";
                case BackupSqlType.sqlVarbinary:
                    return @"varbinary";
                case BackupSqlType.sqlVarchar:
                    return @"varchar";
                // The unknown member yields the word unknown rather than an exception.
                case BackupSqlType.unknown:
                    return @"unknown";
                case BackupSqlType.sqlXml:
                    return @"xml";
            }
            // Any value outside the listed cases, such as an integer cast to the enum, throws with
            // the parameter name sqlType.
            throw new ArgumentOutOfRangeException("sqlType");
        }
    }
}
