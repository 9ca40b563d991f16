using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions
{
    /// <summary>
    /// The built-in functions a SQL Server version brought in; a version's provider also knows
    /// those of the provider it wraps, so each one answers for its version and all earlier ones.
    /// Names compare without regard to case.
    /// </summary>
    internal abstract class SystemFunctionProvider : ISystemFunctionsProvider
    {
        private readonly ISystemFunctionsProvider m_Earlier;
        private readonly HashSet<string> m_Functions;

        protected SystemFunctionProvider(ISystemFunctionsProvider earlier, params string[] functions)
        {
            m_Earlier = earlier;
            m_Functions = new HashSet<string>(functions, StringComparer.OrdinalIgnoreCase);
        }

        public bool IsSystemFunction(string name)
        {
            return name != null && (m_Functions.Contains(name) || (m_Earlier != null && m_Earlier.IsSystemFunction(name)));
        }
    }

    internal sealed class SystemFunctionProvider2005 : SystemFunctionProvider
    {
        public SystemFunctionProvider2005()
            : base(null,
                "ABS", "ACOS", "APP_NAME", "ASCII", "ASIN", "ASSEMBLYPROPERTY", "ASYMKEY_ID", "ASYMKEYPROPERTY", "ATAN", "ATN2", "AVG",
                "BINARY_CHECKSUM", "CAST", "CEILING", "CERT_ID", "CERTPROPERTY", "CHAR", "CHARINDEX", "CHECKSUM", "CHECKSUM_AGG",
                "COALESCE", "COL_LENGTH", "COL_NAME", "COLLATIONPROPERTY", "COLUMNPROPERTY", "CONTAINSTABLE", "CONVERT", "COS", "COT",
                "COUNT", "COUNT_BIG", "CURRENT_TIMESTAMP", "CURRENT_USER", "CURSOR_STATUS", "DATABASE_PRINCIPAL_ID", "DATABASEPROPERTY",
                "DATABASEPROPERTYEX", "DATALENGTH", "DATEADD", "DATEDIFF", "DATENAME", "DATEPART", "DAY", "DB_ID", "DB_NAME",
                "DECRYPTBYASYMKEY", "DECRYPTBYCERT", "DECRYPTBYKEY", "DECRYPTBYKEYAUTOASYMKEY", "DECRYPTBYKEYAUTOCERT",
                "DECRYPTBYPASSPHRASE", "DEGREES", "DENSE_RANK", "DIFFERENCE", "ENCRYPTBYASYMKEY", "ENCRYPTBYCERT", "ENCRYPTBYKEY",
                "ENCRYPTBYPASSPHRASE", "ERROR_LINE", "ERROR_MESSAGE", "ERROR_NUMBER", "ERROR_PROCEDURE", "ERROR_SEVERITY",
                "ERROR_STATE", "EVENTDATA", "EXP", "FILE_ID", "FILE_IDEX", "FILE_NAME", "FILEGROUP_ID", "FILEGROUP_NAME",
                "FILEGROUPPROPERTY", "FILEPROPERTY", "FLOOR", "FN_HELPCOLLATIONS", "FN_LISTEXTENDEDPROPERTY", "FN_SERVERSHAREDDRIVES",
                "FN_VIRTUALFILESTATS", "FORMATMESSAGE", "FREETEXTTABLE", "FULLTEXTCATALOGPROPERTY", "FULLTEXTSERVICEPROPERTY",
                "GETANSINULL", "GETDATE", "GETUTCDATE", "GROUPING", "HAS_DBACCESS", "HAS_PERMS_BY_NAME", "HASHBYTES", "HOST_ID",
                "HOST_NAME", "IDENT_CURRENT", "IDENT_INCR", "IDENT_SEED", "IDENTITY", "INDEX_COL", "INDEXKEY_PROPERTY",
                "INDEXPROPERTY", "IS_MEMBER", "IS_SRVROLEMEMBER", "ISDATE", "ISNULL", "ISNUMERIC", "KEY_GUID", "KEY_ID", "LEFT",
                "LEN", "LOG", "LOG10", "LOGINPROPERTY", "LOWER", "LTRIM", "MAX", "MIN", "MONTH", "NCHAR", "NEWID",
                "NEWSEQUENTIALID", "NTILE", "NULLIF", "OBJECT_DEFINITION", "OBJECT_ID", "OBJECT_NAME", "OBJECT_SCHEMA_NAME",
                "OBJECTPROPERTY", "OBJECTPROPERTYEX", "OPENDATASOURCE", "OPENQUERY", "OPENROWSET", "OPENXML", "ORIGINAL_LOGIN",
                "PARSENAME", "PATINDEX", "PERMISSIONS", "PI", "POWER", "PUBLISHINGSERVERNAME", "PWDCOMPARE", "PWDENCRYPT",
                "QUOTENAME", "RADIANS", "RAND", "RANK", "REPLACE", "REPLICATE", "REVERSE", "RIGHT", "ROUND", "ROW_NUMBER",
                "ROWCOUNT_BIG", "RTRIM", "SCHEMA_ID", "SCHEMA_NAME", "SCOPE_IDENTITY", "SERVERPROPERTY", "SESSION_USER",
                "SESSIONPROPERTY", "SIGN", "SIGNBYASYMKEY", "SIGNBYCERT", "SIN", "SOUNDEX", "SPACE", "SQL_VARIANT_PROPERTY", "SQRT",
                "SQUARE", "STATS_DATE", "STDEV", "STDEVP", "STR", "STUFF", "SUBSTRING", "SUM", "SUSER_ID", "SUSER_NAME", "SUSER_SID",
                "SUSER_SNAME", "SYSTEM_USER", "TAN", "TEXTPTR", "TEXTVALID", "TYPE_ID", "TYPE_NAME", "TYPEPROPERTY", "UNICODE",
                "UPDATE", "UPPER", "USER_ID", "USER_NAME", "VAR", "VARP", "VERIFYSIGNEDBYASYMKEY", "VERIFYSIGNEDBYCERT",
                "XACT_STATE", "YEAR")
        {
        }
    }

    internal sealed class SystemFunctionProvider2008 : SystemFunctionProvider
    {
        public SystemFunctionProvider2008(ISystemFunctionsProvider earlier)
            : base(earlier,
                "CHANGE_TRACKING_CURRENT_VERSION", "CHANGE_TRACKING_IS_COLUMN_IN_MASK", "CHANGE_TRACKING_MIN_VALID_VERSION",
                "CHANGETABLE", "CONNECTIONPROPERTY", "GROUPING_ID", "SWITCHOFFSET", "SYSDATETIME", "SYSDATETIMEOFFSET",
                "SYSUTCDATETIME", "TODATETIMEOFFSET")
        {
        }
    }

    internal sealed class SystemFunctionProvider2012 : SystemFunctionProvider
    {
        public SystemFunctionProvider2012(ISystemFunctionsProvider earlier)
            : base(earlier,
                "CHOOSE", "CONCAT", "CUME_DIST", "DATEFROMPARTS", "DATETIME2FROMPARTS", "DATETIMEFROMPARTS",
                "DATETIMEOFFSETFROMPARTS", "EOMONTH", "FIRST_VALUE", "FORMAT", "IIF", "LAG", "LAST_VALUE", "LEAD", "PARSE",
                "PERCENT_RANK", "PERCENTILE_CONT", "PERCENTILE_DISC", "SMALLDATETIMEFROMPARTS", "TIMEFROMPARTS", "TRY_CAST",
                "TRY_CONVERT", "TRY_PARSE")
        {
        }
    }

    /// <summary>
    /// SQL Server 2014 brought no new built-in functions.
    /// </summary>
    internal sealed class SystemFunctionProvider2014 : SystemFunctionProvider
    {
        public SystemFunctionProvider2014(ISystemFunctionsProvider earlier)
            : base(earlier)
        {
        }
    }

    internal sealed class SystemFunctionProvider2016 : SystemFunctionProvider
    {
        public SystemFunctionProvider2016(ISystemFunctionsProvider earlier)
            : base(earlier,
                "COMPRESS", "CURRENT_TRANSACTION_ID", "DATEDIFF_BIG", "DECOMPRESS", "ISJSON", "JSON_MODIFY", "JSON_QUERY",
                "JSON_VALUE", "OPENJSON", "SESSION_CONTEXT", "STRING_ESCAPE", "STRING_SPLIT")
        {
        }
    }

    internal sealed class SystemFunctionProvider2017 : SystemFunctionProvider
    {
        public SystemFunctionProvider2017(ISystemFunctionsProvider earlier)
            : base(earlier, "CONCAT_WS", "STRING_AGG", "TRANSLATE", "TRIM")
        {
        }
    }
}
