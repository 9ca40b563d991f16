using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions
{
    /// <summary>
    /// The built-in functions one SQL Server release adds, over those of the release before it
    /// (the provider it is given); names are matched without regard to case.
    /// </summary>
    internal abstract class SystemFunctionProvider : ISystemFunctionsProvider
    {
        private readonly ISystemFunctionsProvider m_Previous;
        private readonly HashSet<string> m_Functions;

        protected SystemFunctionProvider(ISystemFunctionsProvider previous, params string[] functions)
        {
            m_Previous = previous;
            m_Functions = new HashSet<string>(functions, StringComparer.OrdinalIgnoreCase);
        }

        public bool IsSystemFunction(string name)
        {
            return m_Functions.Contains(name) || (m_Previous != null && m_Previous.IsSystemFunction(name));
        }
    }

    internal sealed class SystemFunctionProvider2005 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2005()
            : base(null,
                "ABS", "ACOS", "APP_NAME", "ASCII", "ASIN", "ATAN", "ATN2", "AVG", "BINARY_CHECKSUM", "CAST", "CEILING",
                "CHAR", "CHARINDEX", "CHECKSUM", "CHECKSUM_AGG", "COALESCE", "COL_LENGTH", "COL_NAME", "COLLATIONPROPERTY",
                "COLUMNPROPERTY", "CONTAINSTABLE", "CONVERT", "COS", "COT", "COUNT", "COUNT_BIG", "CURRENT_TIMESTAMP",
                "CURRENT_USER", "CURSOR_STATUS", "DATABASEPROPERTY", "DATABASEPROPERTYEX", "DATALENGTH", "DATEADD",
                "DATEDIFF", "DATENAME", "DATEPART", "DAY", "DB_ID", "DB_NAME", "DEGREES", "DENSE_RANK", "DIFFERENCE",
                "ERROR_LINE", "ERROR_MESSAGE", "ERROR_NUMBER", "ERROR_PROCEDURE", "ERROR_SEVERITY", "ERROR_STATE", "EXP",
                "FILE_ID", "FILE_IDEX", "FILE_NAME", "FILEGROUP_ID", "FILEGROUP_NAME", "FILEGROUPPROPERTY", "FILEPROPERTY",
                "FLOOR", "FORMATMESSAGE", "FREETEXTTABLE", "FULLTEXTCATALOGPROPERTY", "FULLTEXTSERVICEPROPERTY", "GETANSINULL",
                "GETDATE", "GETUTCDATE", "GROUPING", "HAS_DBACCESS", "HAS_PERMS_BY_NAME", "HOST_ID", "HOST_NAME",
                "IDENT_CURRENT", "IDENT_INCR", "IDENT_SEED", "IDENTITY", "INDEX_COL", "INDEXKEY_PROPERTY", "INDEXPROPERTY",
                "IS_MEMBER", "IS_SRVROLEMEMBER", "ISDATE", "ISNULL", "ISNUMERIC", "LEFT", "LEN", "LOG", "LOG10", "LOWER",
                "LTRIM", "MAX", "MIN", "MONTH", "NCHAR", "NEWID", "NEWSEQUENTIALID", "NTILE", "NULLIF", "OBJECT_ID",
                "OBJECT_NAME", "OBJECTPROPERTY", "OBJECTPROPERTYEX", "OPENDATASOURCE", "OPENQUERY", "OPENROWSET", "OPENXML",
                "ORIGINAL_LOGIN", "PARSENAME", "PATINDEX", "PERMISSIONS", "PI", "POWER", "PUBLISHINGSERVERNAME",
                "QUOTENAME", "RADIANS", "RAND", "RANK", "REPLACE", "REPLICATE", "REVERSE", "RIGHT", "ROUND", "ROW_NUMBER",
                "ROWCOUNT_BIG", "RTRIM", "SCHEMA_ID", "SCHEMA_NAME", "SCOPE_IDENTITY", "SERVERPROPERTY", "SESSION_USER",
                "SESSIONPROPERTY", "SIGN", "SIN", "SOUNDEX", "SPACE", "SQL_VARIANT_PROPERTY", "SQRT", "SQUARE", "STATS_DATE",
                "STDEV", "STDEVP", "STR", "STUFF", "SUBSTRING", "SUM", "SUSER_ID", "SUSER_NAME", "SUSER_SID", "SUSER_SNAME",
                "SYSTEM_USER", "TAN", "TEXTPTR", "TEXTVALID", "TYPE_ID", "TYPE_NAME", "TYPEPROPERTY", "UNICODE", "UPDATE",
                "UPPER", "USER", "USER_ID", "USER_NAME", "VAR", "VARP", "XACT_STATE", "YEAR")
        {
        }
    }

    internal sealed class SystemFunctionProvider2008 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2008(ISystemFunctionsProvider previous)
            : base(previous, "SWITCHOFFSET", "SYSDATETIME", "SYSDATETIMEOFFSET", "SYSUTCDATETIME", "TODATETIMEOFFSET")
        {
        }
    }

    internal sealed class SystemFunctionProvider2012 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2012(ISystemFunctionsProvider previous)
            : base(previous, "CHOOSE", "CONCAT", "CUME_DIST", "DATEFROMPARTS", "DATETIME2FROMPARTS", "DATETIMEFROMPARTS",
                "DATETIMEOFFSETFROMPARTS", "EOMONTH", "FIRST_VALUE", "FORMAT", "IIF", "LAG", "LAST_VALUE", "LEAD", "PARSE",
                "PERCENT_RANK", "PERCENTILE_CONT", "PERCENTILE_DISC", "SMALLDATETIMEFROMPARTS", "TIMEFROMPARTS", "TRY_CAST",
                "TRY_CONVERT", "TRY_PARSE")
        {
        }
    }

    /// <summary>
    /// 2014 added no built-in function to those of 2012.
    /// </summary>
    internal sealed class SystemFunctionProvider2014 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2014(ISystemFunctionsProvider previous)
            : base(previous)
        {
        }
    }

    internal sealed class SystemFunctionProvider2016 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2016(ISystemFunctionsProvider previous)
            : base(previous, "COMPRESS", "CURRENT_TRANSACTION_ID", "DATEDIFF_BIG", "DECOMPRESS", "ISJSON", "JSON_MODIFY",
                "JSON_QUERY", "JSON_VALUE", "OPENJSON", "SESSION_CONTEXT", "STRING_ESCAPE", "STRING_SPLIT")
        {
        }
    }

    internal sealed class SystemFunctionProvider2017 : SystemFunctionProvider
    {
        internal SystemFunctionProvider2017(ISystemFunctionsProvider previous)
            : base(previous, "CONCAT_WS", "STRING_AGG", "TRANSLATE", "TRIM")
        {
        }
    }
}
