/*
 * Holds a fixed catalog of SQL built-in function entries and hands them out for listing. Each
 * entry has a name, a caption made by joining the name with a call-syntax string, and a
 * description. AppendFunctions is the entry point: on first use it finds allFunctions empty and
 * runs LoadFunctions, then adds the contents of upperCaseFunctions or lowerCaseFunctions to the
 * caller's list. LoadFunctions clears all three static lists, creates every entry through the
 * private constructor and AddFunction, assigns categories by name with SetCategory, and calls
 * BuildCaseLists last. All state lives in those three static ArrayLists, shared by every caller.
 */
using System;
using System.Collections;

partial class SqlFunctionEntry
{
    /// <summary>
    /// Bare function name as passed to the constructor, without the call syntax. Overloads such as
    /// the three AVG entries share one name and differ only in caption.
    /// </summary>
    private string name;
    /// <summary>
    /// Help text passed to the constructor and stored unchanged. Several overload entries carry
    /// identical text, so the description alone cannot tell entries with the same name apart.
    /// </summary>
    private string description;
    private string caption;
    /// <summary>
    /// Whether the entry is flagged as returning a table. The constructor sets it to false and
    /// takes no argument for it, so any entry that should be true has to be changed after
    /// construction.
    /// </summary>
    private bool returnsTable;
    
    /// <summary>
    /// Appends every entry of one of the two prepared static lists to the caller's list, loading
    /// the catalog first when nothing has been loaded yet. The caller's existing items stay in
    /// place and the entries go after them. Calling twice with the same list appends the set twice,
    /// since AddRange does no duplicate check. A null list throws a NullReferenceException at the
    /// AddRange call.
    /// </summary>
    public static void AppendFunctions(ArrayList list, bool upperCaseTable)
    {
        // Lazy loading depends only on allFunctions. Once it holds entries, later calls skip
        // LoadFunctions and reuse what is already there, so the catalog is built once unless
        // LoadFunctions is called again directly.
        if ( allFunctions.Count == 0 )
            LoadFunctions();

        // True selects upperCaseFunctions and false selects lowerCaseFunctions. Both lists are
        // cleared at the start of LoadFunctions, and the last step there is BuildCaseLists, so
        // what gets appended here is whatever those lists hold after that final call.
        if ( upperCaseTable )
            list.AddRange(upperCaseFunctions);
        else
            list.AddRange(lowerCaseFunctions);
    }

    /// <summary>
    /// Rebuilds the whole catalog from constants in three phases whose order is fixed: every entry
    /// is created and appended to allFunctions, then categories are assigned by name through
    /// SetCategory, then BuildCaseLists runs. The method is public and can be called again at any
    /// time. Because it clears first, a second call replaces the entries in allFunctions with fresh
    /// objects instead of doubling them. Lists that callers filled earlier through AppendFunctions
    /// keep the old objects.
    /// </summary>
    public static void LoadFunctions()
    {
        // Clearing all three lists before adding stops a repeated load from stacking a second copy
        // of each entry on top of the first. It also leaves the two case lists empty from here
        // until BuildCaseLists runs at the end of this method.
        allFunctions.Clear();
        upperCaseFunctions.Clear();
        lowerCaseFunctions.Clear();

        // Entries for the @@ names pass an empty definition, so their captions are the bare name
        // with no parentheses, the way they are written in a query. Entries that take arguments
        // use a parenthesized definition instead.
        AddFunction(new SqlFunctionEntry("@@CONNECTIONS", "", "Returns the number of connections, or attempted connections, since Microsoft® SQL Server™ was last started"));
        AddFunction(new SqlFunctionEntry("@@CPU_BUSY", "", "Returns the time in milliseconds (based on the resolution of the system timer) that the CPU has spent working since Microsoft® SQL Server™ was last started."));
        AddFunction(new SqlFunctionEntry("@@CURSOR_ROWS", "", "Returns the number of qualifying rows currently in the last cursor opened on the connection. To improve performance, Microsoft® SQL Server™ can populate large keyset and static cursors asynchronously."));
        AddFunction(new SqlFunctionEntry("@@DATEFIRST", "", "Returns the current value of the SET DATEFIRST parameter, which indicates the specified first day of each week: 1 for Monday, 2 for Tuesday, and so on through 7 for Sunday."));
        AddFunction(new SqlFunctionEntry("@@DBTS", "", "Returns the value of the current timestamp data type for the current database. This timestamp is guaranteed to be unique in the database."));
        AddFunction(new SqlFunctionEntry("@@ERROR", "", "Returns the error number for the last Transact-SQL statement executed."));
        AddFunction(new SqlFunctionEntry("@@FETCH_STATUS", "", "Returns the status of the last cursor FETCH statement issued against any cursor currently opened by the connection."));
        AddFunction(new SqlFunctionEntry("@@IDENTITY", "", "Returns the last-inserted identity value"));
        AddFunction(new SqlFunctionEntry("@@IDLE", "", "Returns the time in milliseconds (based on the resolution of the system timer) that Microsoft® SQL Server™ has been idle since last started."));
        AddFunction(new SqlFunctionEntry("@@IO_BUSY", "", "Returns the time in milliseconds (based on the resolution of the system timer) that Microsoft® SQL Server™ has spent performing input and output operations since it was last started"));
        AddFunction(new SqlFunctionEntry("@@LANGID", "", "Returns the local language identifier (ID) of the language currently in use."));
        AddFunction(new SqlFunctionEntry("@@LANGUAGE", "", "Returns the name of the language currently in use."));
        AddFunction(new SqlFunctionEntry("@@LOCK_TIMEOUT", "", "Returns the current lock time-out setting, in milliseconds, for the current session."));
        AddFunction(new SqlFunctionEntry("@@MAX_CONNECTIONS", "", "Returns the maximum number of simultaneous user connections allowed on a Microsoft® SQL Server™. The number returned is not necessarily the number currently configured."));
        AddFunction(new SqlFunctionEntry("@@MAX_PRECISION", "", "Returns the precision level used by decimal and numeric data types as currently set in the server."));
        AddFunction(new SqlFunctionEntry("@@NESTLEVEL", "", "Returns the nesting level of the current stored procedure execution (initially 0)."));
        AddFunction(new SqlFunctionEntry("@@OPTIONS", "", "Returns information about current SET options."));
        AddFunction(new SqlFunctionEntry("@@PACK_RECEIVED", "", "Returns the number of input packets read from the network by Microsoft® SQL Server™ since last started."));
        AddFunction(new SqlFunctionEntry("@@PACK_SENT", "", "Returns the number of output packets written to the network by Microsoft® SQL Server™ since last started."));
        AddFunction(new SqlFunctionEntry("@@PACKET_ERRORS", "", "Returns the number of network packet errors that have occurred on Microsoft® SQL Server™ connections since SQL Server was last started."));
        AddFunction(new SqlFunctionEntry("@@PROCID", "", "Returns the stored procedure identifier (ID) of the current procedure."));
        AddFunction(new SqlFunctionEntry("@@REMSERVER", "", "Returns the name of the remote Microsoft® SQL Server™ database server as it appears in the login record."));
        AddFunction(new SqlFunctionEntry("@@ROWCOUNT", "", "Returns the number of rows affected by the last statement"));
        AddFunction(new SqlFunctionEntry("@@SERVERNAME", "", "Returns the name of the local server running Microsoft® SQL Server™."));
        AddFunction(new SqlFunctionEntry("@@SERVICENAME", "", "Returns the name of the registry key under which Microsoft® SQL Server™ is running."));
        AddFunction(new SqlFunctionEntry("@@SPID", "", "Returns the server process identifier (ID) of the current user process."));
        AddFunction(new SqlFunctionEntry("@@TEXTSIZE", "", "Returns the current value of the TEXTSIZE option of the SET statement, which specifies the maximum length, in bytes, of text or image data that a SELECT statement returns."));
        AddFunction(new SqlFunctionEntry("@@TIMETICKS", "", "Returns the number of microseconds per tick."));
        AddFunction(new SqlFunctionEntry("@@TOTAL_ERRORS", "", "Returns the number of disk read/write errors encountered by Microsoft® SQL Server™ since last started."));
        AddFunction(new SqlFunctionEntry("@@TOTAL_READ", "", "Returns the number of disk reads (not cache reads) by Microsoft® SQL Server™ since last started."));
        AddFunction(new SqlFunctionEntry("@@TOTAL_WRITE", "", "Returns the number of disk writes by Microsoft® SQL Server™ since last started."));
        AddFunction(new SqlFunctionEntry("@@TRANCOUNT", "", "Returns the number of active transactions for the current connection."));
        AddFunction(new SqlFunctionEntry("@@VERSION", "", "Returns the date, version, and processor type for the current installation of Microsoft® SQL Server™."));
        // From here on most entries carry a definition in parentheses; this one gets the caption
        // "ABS(numeric_expression)". The definition string is only concatenated into caption and
        // is not kept as a field of its own.
        AddFunction(new SqlFunctionEntry("ABS", "(numeric_expression)", "Returns the absolute, positive value of the given numeric expression."));
        AddFunction(new SqlFunctionEntry("ACOS", "(float_expression)", "Returns the angle, in radians, whose cosine is the given float expression; also called arccosine."));
        // A definition of "()" differs from an empty one. Here the caption becomes "APP_NAME()",
        // showing the empty argument list, whereas the @@ entries above show no parentheses at
        // all.
        AddFunction(new SqlFunctionEntry("APP_NAME", "()", "Returns the application name for the current session if set by the application"));
        AddFunction(new SqlFunctionEntry("ASCII", "(character_expression)", "Returns the ASCII code value of the leftmost character of a character expression."));
        AddFunction(new SqlFunctionEntry("ASIN", "(float_expression)", "Returns the angle, in radians, whose sine is the given float expression (also called arcsine)."));
        AddFunction(new SqlFunctionEntry("ATAN", "(float_expression)", "Returns the angle in radians whose tangent is the given float expression (also called arctangent)."));
        AddFunction(new SqlFunctionEntry("ATN2", "(float_expression , float_expression)", "Returns the angle, in radians, whose tangent is between the two given float expressions (also called arctangent)."));
        // Overloads are separate entries under one name. These three AVG lines yield captions
        // "AVG(expression)", "AVG(ALL expression)" and "AVG(DISTINCT expression)" with the same
        // description, and they stay in allFunctions in this order.
        AddFunction(new SqlFunctionEntry("AVG", "(expression)", "Returns the average of the values in a group. Null values are ignored."));
        AddFunction(new SqlFunctionEntry("AVG", "(ALL expression)", "Returns the average of the values in a group. Null values are ignored."));
        AddFunction(new SqlFunctionEntry("AVG", "(DISTINCT expression)", "Returns the average of the values in a group. Null values are ignored."));
        AddFunction(new SqlFunctionEntry("BINARY_CHECKSUM", "(*)", "Returns the binary checksum value computed over a row of a table or over a list of expressions."));
        // Placeholder text such as "[ ,...n ]" is not parsed anywhere; it goes into the caption
        // exactly as written.
        AddFunction(new SqlFunctionEntry("BINARY_CHECKSUM", "(expression [ ,...n ])", "Returns the binary checksum value computed over a row of a table or over a list of expressions."));
        AddFunction(new SqlFunctionEntry("CAST", "(expression AS data_type)", "Explicitly converts an expression of one data type to another."));
        AddFunction(new SqlFunctionEntry("CEILING", "(numeric_expression)", "Returns the smallest integer greater than, or equal to, the given numeric expression."));
        AddFunction(new SqlFunctionEntry("CHARINDEX", "(pattern, string_valued_expression)", "Returns the starting position of a pattern you specify (no wildcards)"));
        AddFunction(new SqlFunctionEntry("CHECKSUM", "(*)", "Returns the checksum value computed over a row of a table (all columns)"));
        AddFunction(new SqlFunctionEntry("CHECKSUM", "(expression ...)", "Returns the checksum value computed over a row of a table"));
        AddFunction(new SqlFunctionEntry("CHECKSUM_AGG", "(expression)", "Returns the checksum of the values in a group."));
        AddFunction(new SqlFunctionEntry("CHECKSUM_AGG", "(ALL expression)", "Returns the checksum of the values in a group."));
        AddFunction(new SqlFunctionEntry("CHECKSUM_AGG", "(DISTINCT expression)", "Returns the checksum of the values in a group."));
        AddFunction(new SqlFunctionEntry("COALESCE", "(expression ...)", "Returns the first nonnull expression among its arguments."));
        // COL_LENGTH is added twice with the same definition and description. AddFunction does not
        // compare entries, so allFunctions ends up with two separate objects whose name, caption
        // and description are all equal.
        AddFunction(new SqlFunctionEntry("COL_LENGTH", "('table' , 'column')", "Returns the defined length (in bytes) of a column."));
        AddFunction(new SqlFunctionEntry("COL_LENGTH", "('table' , 'column')", "Returns the defined length (in bytes) of a column."));
        AddFunction(new SqlFunctionEntry("COLUMNPROPERTY", "(id , column , property)", "Returns information about a column or procedure parameter."));
        // CONVERT has four entries covering the forms with and without a length and a style. Each
        // produces its own caption, such as "CONVERT(data_type, expression, style)", and they sit
        // in allFunctions in the order written here.
        AddFunction(new SqlFunctionEntry("CONVERT", "(data_type, expression)", "Explicitly converts an expression of one data type to another."));
        AddFunction(new SqlFunctionEntry("CONVERT", "(data_type ( length ), expression)", "Explicitly converts an expression of one data type to another."));
        AddFunction(new SqlFunctionEntry("CONVERT", "(data_type ( length ), expression, style)", "Explicitly converts an expression of one data type to another."));
        AddFunction(new SqlFunctionEntry("CONVERT", "(data_type, expression, style)", "Explicitly converts an expression of one data type to another."));
        AddFunction(new SqlFunctionEntry("COS", "(float_expression)", "Returns the cosine of the specified angle, in radians."));
        AddFunction(new SqlFunctionEntry("COT", "(float_expression)", "A mathematic function that returns the trigonometric cotangent of the specified angle (in radians) in the given float expression."));
        // COUNT and COUNT_BIG each get four entries, starting with the "(*)" form, so eight
        // captions share these two names.
        AddFunction(new SqlFunctionEntry("COUNT", "(*)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT", "(expression)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT", "(ALL expression)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT", "(DISTINCT expression)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT_BIG", "(*)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT_BIG", "(expression)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT_BIG", "(ALL expression)", "Returns the number of items in a group."));
        AddFunction(new SqlFunctionEntry("COUNT_BIG", "(DISTINCT expression)", "Returns the number of items in a group."));
        // @@CURSOR_ROWS was already added near the top with a longer description. This second
        // entry has the same name and caption but different description text, and both remain in
        // allFunctions.
        AddFunction(new SqlFunctionEntry("@@CURSOR_ROWS", "", "Returns the number of qualifying rows currently in the last cursor opened on the connection."));
        // CURSOR_STATUS gets three entries that differ only in the quoted first argument, so a
        // list built from them shows three captions for one name.
        AddFunction(new SqlFunctionEntry("CURSOR_STATUS", "('local', cursor_name)", "allows the caller of a stored procedure to determine whether or not the procedure has returned a cursor and result set for a given parameter."));
        AddFunction(new SqlFunctionEntry("CURSOR_STATUS", "('global', cursor_name)", "allows the caller of a stored procedure to determine whether or not the procedure has returned a cursor and result set for a given parameter."));
        AddFunction(new SqlFunctionEntry("CURSOR_STATUS", "('variable', cursor_name)", "allows the caller of a stored procedure to determine whether or not the procedure has returned a cursor and result set for a given parameter."));
        AddFunction(new SqlFunctionEntry("DATEADD", "(datepart, number, date)", "Returns a new datetime value based on adding an interval to the specified date."));
        AddFunction(new SqlFunctionEntry("DATEDIFF", "(datepart , startdate , enddate)", "Returns the number of date and time boundaries crossed between two specified dates."));
        AddFunction(new SqlFunctionEntry("DATENAME", "(datepart , date)", "Returns a character string representing the specified datepart of the specified date."));
        AddFunction(new SqlFunctionEntry("DATEPART", "(datepart , date)", "Returns an integer representing the specified datepart of the specified date."));
        AddFunction(new SqlFunctionEntry("DAY", "(date)", "Returns an integer representing the day datepart of the specified date."));
        // DB_ID and DB_NAME each pair an empty-argument "()" form with an argument form, so one
        // name yields captions such as "DB_ID()" and "DB_ID('database_name')".
        AddFunction(new SqlFunctionEntry("DB_ID", "()", "Returns the database identification (ID) number."));
        AddFunction(new SqlFunctionEntry("DB_ID", "('database_name')", "Returns the database identification (ID) number."));
        AddFunction(new SqlFunctionEntry("DB_NAME", "()", "Returns the database name."));
        AddFunction(new SqlFunctionEntry("DB_NAME", "(database_id)", "Returns the database name."));
        AddFunction(new SqlFunctionEntry("DEGREES", "(numeric_expression)", "Given an angle in radians, returns the corresponding angle in degrees."));
        AddFunction(new SqlFunctionEntry("DIFFERENCE", "(character_expression , character_expression)", "Returns the difference between the SOUNDEX values of two character expressions as an integer."));
        AddFunction(new SqlFunctionEntry("EXP", "(float_expression)", "Returns the exponential value of the given float expression."));
        AddFunction(new SqlFunctionEntry("FILE_ID", "('file_name')", "Returns the file identification (ID) number for the given logical file name in the current database"));
        AddFunction(new SqlFunctionEntry("FILE_NAME", "(file_id)", "Returns the logical file name for the given file identification (ID) number."));
        AddFunction(new SqlFunctionEntry("FILEGROUP_ID", "('filegroup_name')", "Returns the filegroup identification (ID) number for the given filegroup name."));
        AddFunction(new SqlFunctionEntry("FILEGROUP_NAME", "(filegroup_id)", "Returns the filegroup name for the given filegroup identification (ID) number."));
        AddFunction(new SqlFunctionEntry("FILEGROUPPROPERTY", "(filegroup_name , property)", "Returns the specified filegroup property value when given a filegroup and property name."));
        AddFunction(new SqlFunctionEntry("FILEPROPERTY", "(file_name , property)", "Returns the specified file name property value when given a file name and property name."));
        AddFunction(new SqlFunctionEntry("FLOOR", "(numeric_expression)", "Returns the largest integer less than or equal to the given numeric expression."));
        AddFunction(new SqlFunctionEntry("FORMATMESSAGE", "( msg_number , param_value [ ,...n ])", "Constructs a message from an existing message in sysmessages."));
        // FREETEXTTABLE has four entries: with * or with a column, each with and without
        // top_n_by_rank. The space after the opening parenthesis is kept, so the caption reads
        // "FREETEXTTABLE( table , * , 'freetext_string')".
        AddFunction(new SqlFunctionEntry("FREETEXTTABLE", "( table , * , 'freetext_string')", "Returns a table of zero, one, or more rows for those columns containing character-based data types for values that match the meaning, but not the exact wording, of the text in the specified freetext_string"));
        AddFunction(new SqlFunctionEntry("FREETEXTTABLE", "( table , * , 'freetext_string', top_n_by_rank)", "Returns a table of zero, one, or more rows for those columns containing character-based data types for values that match the meaning, but not the exact wording, of the text in the specified freetext_string"));
        AddFunction(new SqlFunctionEntry("FREETEXTTABLE", "( table , column , 'freetext_string')", "Returns a table of zero, one, or more rows for those columns containing character-based data types for values that match the meaning, but not the exact wording, of the text in the specified freetext_string"));
        AddFunction(new SqlFunctionEntry("FREETEXTTABLE", "( table , column , 'freetext_string', top_n_by_rank)", "Returns a table of zero, one, or more rows for those columns containing character-based data types for values that match the meaning, but not the exact wording, of the text in the specified freetext_string"));
        AddFunction(new SqlFunctionEntry("FULLTEXTCATALOGPROPERTY", "(catalog_name , property)", "Returns information about full-text catalog properties"));
        AddFunction(new SqlFunctionEntry("FULLTEXTSERVICEPROPERTY", "(property)", "Returns information about full-text service-level properties."));
        AddFunction(new SqlFunctionEntry("GETANSINULL", "()", "Returns the default nullability for the database for this session."));
        AddFunction(new SqlFunctionEntry("GETANSINULL", "('database')", "Returns the default nullability for the database for this session."));
        AddFunction(new SqlFunctionEntry("GETDATE", "()", "Returns the current system date and time in the Microsoft SQL Server standard internal format for datetime values."));
        AddFunction(new SqlFunctionEntry("GETUTCDATE", "()", "Returns the datetime value representing the current UTC time (Universal Time Coordinate or Greenwich Mean Time)."));
        AddFunction(new SqlFunctionEntry("GROUPING", "(column_name)", "An aggregate function that causes an additional column to be output with a value of 1 when the row is added by either the CUBE or ROLLUP operator, or 0 when the row is not the result of CUBE or ROLLUP."));
        AddFunction(new SqlFunctionEntry("HAS_DBACCESS", "('database_name')", "Returns information about whether the user has access to the specified database."));
        AddFunction(new SqlFunctionEntry("HOST_ID", "()", "Returns the workstation identification number."));
        AddFunction(new SqlFunctionEntry("HOST_NAME", "()", "Returns the workstation name."));
        AddFunction(new SqlFunctionEntry("IDENT_CURRENT", "('table_name')", "Returns the last identity value generated for a specified table in any session and any scope."));
        AddFunction(new SqlFunctionEntry("IDENT_INCR", "('table_or_view')", "Returns the increment value (returned as numeric(@@MAXPRECISION,0)) specified during the creation of an identity column in a table or view that has an identity column."));
        AddFunction(new SqlFunctionEntry("IDENT_SEED", "('table_or_view')", "Returns the seed value (returned as numeric(@@MAXPRECISION,0)) specified during the creation of an identity column in a table or a view that has an identity column"));
        AddFunction(new SqlFunctionEntry("INDEX_COL", "('table' , index_id , key_id)", "Returns the indexed column name."));
        AddFunction(new SqlFunctionEntry("INDEXKEY_PROPERTY", "(table_ID , index_ID , key_ID , property)", "Returns information about the index key."));
        AddFunction(new SqlFunctionEntry("INDEXPROPERTY", "(table_ID , index , property)", "Returns the named index property value given a table identification number, index name, and property name."));
        // IS_MEMBER is listed twice, with the placeholders 'group' and 'role', and each entry has
        // its own description text. The two captions differ only in that placeholder.
        AddFunction(new SqlFunctionEntry("IS_MEMBER", "('group' )", "Indicates whether the current user is a member of the specified Microsoft Windows NT group."));
        AddFunction(new SqlFunctionEntry("IS_MEMBER", "('role' )", "Indicates whether the current user is a member of the specified Microsoft SQL Server™ role."));
        AddFunction(new SqlFunctionEntry("IS_SRVROLEMEMBER", "('role')", "Indicates whether the current user login is a member of the specified server role."));
        AddFunction(new SqlFunctionEntry("IS_SRVROLEMEMBER", "('role', 'login')", "Indicates whether the current user login is a member of the specified server role."));
        AddFunction(new SqlFunctionEntry("ISDATE", "(expression)", "Determines whether an input expression is a valid date."));
        AddFunction(new SqlFunctionEntry("ISNULL", "(check_expression , replacement_value)", "Replaces NULL with the specified replacement value"));
        AddFunction(new SqlFunctionEntry("ISNUMERIC", "(expression)", "Determines whether an expression is a valid numeric type."));
        AddFunction(new SqlFunctionEntry("LEFT", "(character_expression , integer_expression)", "Returns the part of a character string starting at a specified number of characters from the left."));
        AddFunction(new SqlFunctionEntry("LEN", "(string_expression)", "Returns the number of characters, rather than the number of bytes, of the given string expression, excluding trailing blanks"));
        AddFunction(new SqlFunctionEntry("LOG", "(float_expression)", "Returns the natural logarithm of the given float expression."));
        AddFunction(new SqlFunctionEntry("LOG10", "(float_expression)", "Returns the base-10 logarithm of the given float expression."));
        AddFunction(new SqlFunctionEntry("LOWER", "(character_expression)", "Returns a character expression after converting uppercase character data to lowercase."));
        AddFunction(new SqlFunctionEntry("LTRIM", "(character_expression)", "Returns a character expression after removing leading blanks."));
        AddFunction(new SqlFunctionEntry("MAX", "(expression)", "Returns the maximum value in the expression."));
        AddFunction(new SqlFunctionEntry("MAX", "(ALL expression)", "Returns the maximum value in the expression."));
        AddFunction(new SqlFunctionEntry("MAX", "(DISTINCT expression)", "Returns the maximum value in the expression."));
        AddFunction(new SqlFunctionEntry("MIN", "(expression)", "Returns the minimum value in the expression."));
        AddFunction(new SqlFunctionEntry("MIN", "(ALL expression)", "Returns the minimum value in the expression."));
        AddFunction(new SqlFunctionEntry("MIN", "(DISTINCT expression)", "Returns the minimum value in the expression."));
        AddFunction(new SqlFunctionEntry("MONTH", "(date)", "Returns an integer that represents the month part of a specified date."));
        AddFunction(new SqlFunctionEntry("NCHAR", "(integer_expression)", "Returns the Unicode character with the given integer code, as defined by the Unicode standard."));
        AddFunction(new SqlFunctionEntry("NEWID", "()", "Creates a unique value of type uniqueidentifier."));
        AddFunction(new SqlFunctionEntry("NULLIF", "(expression , expression)", "Returns a null value if the two specified expressions are equivalent."));
        AddFunction(new SqlFunctionEntry("OBJECT_ID", "('object')", "Returns the database object identification number"));
        AddFunction(new SqlFunctionEntry("OBJECT_NAME", "(object_id)", "Returns the database object name."));
        AddFunction(new SqlFunctionEntry("OBJECTPROPERTY", "(id , property)", "Returns information about objects in the current database."));
        AddFunction(new SqlFunctionEntry("OPENDATASOURCE", "(provider_name, init_string)", "Provides ad hoc connection information as part of a four-part object name without using a linked server name."));
        AddFunction(new SqlFunctionEntry("OPENQUERY", "(linked_server , 'query')", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        // OPENROWSET has eight entries. Four take a datasource and credentials separated by
        // semicolons, and four take a provider string; each group ends in a query, object,
        // schema.object or catalog.schema.object. Quotes and semicolons are stored verbatim in the
        // caption.
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'datasource' ; 'user_id' ; 'password', 'query')", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'datasource' ; 'user_id' ; 'password' , object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'datasource' ; 'user_id' ; 'password', schema.object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'datasource' ; 'user_id' ; 'password', catalog.schema.object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'provider_string', 'query')", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'provider_string' , object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'provider_string', schema.object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENROWSET", "('provider_name', 'provider_string', catalog.schema.object)", "Executes the specified pass-through query on the given linked server, which is an OLE DB data source."));
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern)", "OPENXML provides a rowset view over an XML document"));
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern, flags)", "OPENXML provides a rowset view over an XML document"));
        // Text after the closing parenthesis, here a WITH clause, is part of the definition and so
        // appears at the end of the caption. Six OPENXML entries cover the combinations of the
        // flags argument and the WITH forms.
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern) WITH (SchemaDeclaration)", "OPENXML provides a rowset view over an XML document"));
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern, flags) WITH (SchemaDeclaration)", "OPENXML provides a rowset view over an XML document"));
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern) WITH (TableName)", "OPENXML provides a rowset view over an XML document"));
        AddFunction(new SqlFunctionEntry("OPENXML", "(idoc,rowpattern, flags) WITH (TableName)", "OPENXML provides a rowset view over an XML document"));
        AddFunction(new SqlFunctionEntry("PARSENAME", "('object_name' , object_piece)", "Returns the specified part of an object name"));
        AddFunction(new SqlFunctionEntry("PATINDEX", "('%pattern%' , expression)", "Returns the starting position of the first occurrence of a pattern in a specified expression, or zeros if the pattern is not found, on all valid text and character data types."));
        AddFunction(new SqlFunctionEntry("PERMISSIONS", "()", "Returns a value containing a bitmap that indicates the statement, object, or column permissions for the current user."));
        AddFunction(new SqlFunctionEntry("PERMISSIONS", "(objectid)", "Returns a value containing a bitmap that indicates the statement, object, or column permissions for the current user."));
        AddFunction(new SqlFunctionEntry("PERMISSIONS", "(objectid, 'column')", "Returns a value containing a bitmap that indicates the statement, object, or column permissions for the current user."));
        AddFunction(new SqlFunctionEntry("PI", "()", "Returns the constant value of PI."));
        AddFunction(new SqlFunctionEntry("POWER", "(numeric_expression , y)", "Returns the value of the given expression to the specified power."));
        AddFunction(new SqlFunctionEntry("QUOTENAME", "('character_string')", "Returns a Unicode string with the delimiters added to make the input string a valid Microsoft SQL Server delimited identifier."));
        AddFunction(new SqlFunctionEntry("QUOTENAME", "('character_string', 'quote_character')", "Returns a Unicode string with the delimiters added to make the input string a valid Microsoft SQL Server delimited identifier."));
        AddFunction(new SqlFunctionEntry("RADIANS", "(numeric_expression)", "Returns radians when a numeric expression, in degrees, is entered."));
        AddFunction(new SqlFunctionEntry("RAND", "()", "Returns a random float value from 0 through 1."));
        AddFunction(new SqlFunctionEntry("RAND", "(seed)", "Returns a random float value from 0 through 1."));
        AddFunction(new SqlFunctionEntry("REPLACE", "('string_expression1' , 'string_expression2' , 'string_expression3')", "Replaces all occurrences of the second given string expression in the first string expression with a third expression."));
        AddFunction(new SqlFunctionEntry("REPLICATE", "(character_expression , integer_expression)", "Repeats a character expression for a specified number of times."));
        AddFunction(new SqlFunctionEntry("REVERSE", "(character_expression)", "Returns the reverse of a character expression."));
        AddFunction(new SqlFunctionEntry("RIGHT", "(character_expression , integer_expression)", "Returns the part of a character string starting a specified number of integer_expression characters from the right."));
        AddFunction(new SqlFunctionEntry("ROUND", "(numeric_expression , length)", "Returns a numeric expression, rounded to the specified length or precision."));
        AddFunction(new SqlFunctionEntry("ROUND", "(numeric_expression , length, function)", "Returns a numeric expression, rounded to the specified length or precision."));
        AddFunction(new SqlFunctionEntry("ROWCOUNT_BIG", "()", "Returns the number of rows affected by the last statement executed."));
        AddFunction(new SqlFunctionEntry("RTRIM", "(character_expression)", "Returns a character string after truncating all trailing blanks"));
        AddFunction(new SqlFunctionEntry("SCOPE_IDENTITY", "()", "Returns the last IDENTITY value inserted into an IDENTITY column in the same scope."));
        AddFunction(new SqlFunctionEntry("SERVERPROPERTY", "(propertyname)", "Returns property information about the server instance."));
        // SESSION_USER, and SYSTEM_USER further down, are written without parentheses in a query.
        // Like the @@ entries, they use an empty definition and their caption is just the name.
        AddFunction(new SqlFunctionEntry("SESSION_USER", "", "Is a niladic function that allows a system-supplied value for the current session's username to be inserted into a table when no default value is specified."));
        AddFunction(new SqlFunctionEntry("SESSIONPROPERTY", "(option)", "Returns the SET options settings of a session"));
        AddFunction(new SqlFunctionEntry("SIGN", "(numeric_expression)", "Returns the positive (+1), zero (0), or negative (-1) sign of the given expression."));
        AddFunction(new SqlFunctionEntry("SIN", "(float_expression)", "Returns the trigonometric sine of the given angle (in radians) in an approximate numeric (float) expression."));
        AddFunction(new SqlFunctionEntry("SOUNDEX", "(character_expression)", "Returns a four-character (SOUNDEX) code to evaluate the similarity of two strings."));
        AddFunction(new SqlFunctionEntry("SQL_VARIANT_PROPERTY", "(expression, property)", "Returns the base data type and other information about a sql_variant value."));
        AddFunction(new SqlFunctionEntry("SQRT", "(float_expression)", "Returns the square root of the given expression."));
        AddFunction(new SqlFunctionEntry("SQUARE", "(float_expression)", "Returns the square of the given expression"));
        AddFunction(new SqlFunctionEntry("STATS_DATE", "(table_id , index_id)", "Returns the date that the statistics for the specified index were last updated."));
        AddFunction(new SqlFunctionEntry("STDEV", "(expression)", "Returns the statistical standard deviation of all values in the given expression."));
        AddFunction(new SqlFunctionEntry("STDEVP", "(expression)", "Returns the statistical standard deviation for the population for all values in the given expression"));
        // STR appears three times: once in the bracketed optional-argument form and twice with the
        // arguments spelled out, giving three captions under one name.
        AddFunction(new SqlFunctionEntry("STR", "(float_expression [ , length [ , decimal ] ])", "Returns character data converted from numeric data."));
        AddFunction(new SqlFunctionEntry("STR", "(float_expression, length)", "Returns character data converted from numeric data."));
        AddFunction(new SqlFunctionEntry("STR", "(float_expression, length, decimal)", "Returns character data converted from numeric data."));
        AddFunction(new SqlFunctionEntry("STUFF", "(character_expression , start , length , character_expression)", "Deletes a specified length of characters and inserts another set of characters at a specified starting point."));
        AddFunction(new SqlFunctionEntry("SUBSTRING", "(expression , start , length)", "Returns part of a character, binary, text, or image expression."));
        AddFunction(new SqlFunctionEntry("SUM", "(expression )", "Returns the sum of all the values, or only the DISTINCT values, in the expression."));
        AddFunction(new SqlFunctionEntry("SUM", "(ALL expression )", "Returns the sum of all the values, or only the DISTINCT values, in the expression."));
        AddFunction(new SqlFunctionEntry("SUM", "(DISTINCT expression )", "Returns the sum of all the values, or only the DISTINCT values, in the expression."));
        AddFunction(new SqlFunctionEntry("SUSER_SID", "()", "Returns the security identification number (SID) for the user's login name."));
        AddFunction(new SqlFunctionEntry("SUSER_SID", "('login')", "Returns the security identification number (SID) for the user's login name."));
        AddFunction(new SqlFunctionEntry("SUSER_SNAME", "()", "Returns the login identification name from a user's security identification number (SID)."));
        AddFunction(new SqlFunctionEntry("SUSER_SNAME", "(server_user_sid)", "Returns the login identification name from a user's security identification number (SID)."));
        AddFunction(new SqlFunctionEntry("SYSTEM_USER", "", "Allows a system-supplied value for the current system username to be inserted into a table when no default value is specified."));
        AddFunction(new SqlFunctionEntry("TAN", "(float_expression)", "Returns the tangent of the input expression."));
        AddFunction(new SqlFunctionEntry("TEXTPTR", "(column)", "Returns the text-pointer value that corresponds to a text, ntext, or image column in varbinary format."));
        AddFunction(new SqlFunctionEntry("TEXTVALID", "('table.column' , text_ ptr)", "A text, ntext, or image function that checks whether a given text pointer is valid."));
        AddFunction(new SqlFunctionEntry("TYPEPROPERTY", "(type , property)", "Returns information about a data type."));
        AddFunction(new SqlFunctionEntry("UNICODE", "('ncharacter_expression')", "Returns the integer value, as defined by the Unicode standard, for the first character of the input expression."));
        AddFunction(new SqlFunctionEntry("UPPER", "(character_expression)", "Returns a character expression with lowercase character data converted to uppercase."));
        AddFunction(new SqlFunctionEntry("USER_ID", "()", "Returns a user's database identification number."));
        AddFunction(new SqlFunctionEntry("USER_ID", "('user')", "Returns a user's database identification number."));
        AddFunction(new SqlFunctionEntry("USER_NAME", "()", "Returns a user database username from a given identification number."));
        AddFunction(new SqlFunctionEntry("USER_NAME", "(id)", "Returns a user database username from a given identification number."));
        AddFunction(new SqlFunctionEntry("VAR", "(expression)", "Returns the statistical variance of all values in the given expression."));
        AddFunction(new SqlFunctionEntry("VARP", "(expression)", "Returns the statistical variance for the population for all values in the given expression."));
        // Last AddFunction call. Every entry is in allFunctions before the first SetCategory call
        // below runs.
        AddFunction(new SqlFunctionEntry("YEAR", "(date)", "Returns an integer that represents the year part of a specified date."));

        //Aggregate Functions
        SetCategory("AVG", FunctionCategory.Aggregate);
        // Categories are assigned by name string, not per entry, and an overloaded name such as
        // AVG is named only once. Some names passed to SetCategory in the blocks below have no
        // AddFunction call above, among them COL_NAME, DATABASEPROPERTY, CHAR, SPACE, CASE,
        // CONTAINSTABLE and the fn_ names.
        SetCategory("MAX ", FunctionCategory.Aggregate);
        SetCategory("BINARY_CHECKSUM", FunctionCategory.Aggregate);
        SetCategory("MIN ", FunctionCategory.Aggregate);
        SetCategory("CHECKSUM", FunctionCategory.Aggregate);
        SetCategory("SUM ", FunctionCategory.Aggregate);
        SetCategory("CHECKSUM_AGG", FunctionCategory.Aggregate);
        SetCategory("STDEV ", FunctionCategory.Aggregate);
        SetCategory("COUNT", FunctionCategory.Aggregate);
        SetCategory("STDEVP ", FunctionCategory.Aggregate);
        SetCategory("COUNT_BIG", FunctionCategory.Aggregate);
        SetCategory("VAR ", FunctionCategory.Aggregate);
        SetCategory("GROUPING", FunctionCategory.Aggregate);
        SetCategory("VARP ", FunctionCategory.Aggregate);

        //Configuration Functions
        SetCategory("@@DATEFIRST", FunctionCategory.Configuration);
        // Every name in the configuration block is an @@ global, and each of them was added above
        // with an empty definition.
        SetCategory("@@OPTIONS ", FunctionCategory.Configuration);
        SetCategory("@@DBTS", FunctionCategory.Configuration);
        SetCategory("@@REMSERVER ", FunctionCategory.Configuration);
        SetCategory("@@LANGID", FunctionCategory.Configuration);
        SetCategory("@@SERVERNAME ", FunctionCategory.Configuration);
        SetCategory("@@LANGUAGE", FunctionCategory.Configuration);
        SetCategory("@@SERVICENAME ", FunctionCategory.Configuration);
        SetCategory("@@LOCK_TIMEOUT", FunctionCategory.Configuration);
        SetCategory("@@SPID ", FunctionCategory.Configuration);
        SetCategory("@@MAX_CONNECTIONS", FunctionCategory.Configuration);
        SetCategory("@@TEXTSIZE ", FunctionCategory.Configuration);
        SetCategory("@@MAX_PRECISION", FunctionCategory.Configuration);
        SetCategory("@@VERSION ", FunctionCategory.Configuration);
        SetCategory("@@NESTLEVEL ", FunctionCategory.Configuration);

        //Cursor Functions
        SetCategory("@@CURSOR_ROWS", FunctionCategory.Cursor);
        // CURSOR_STATUS is named once here although three entries were added for it. Likewise,
        // @@CURSOR_ROWS is named once although it was added twice.
        SetCategory("CURSOR_STATUS", FunctionCategory.Cursor);
        SetCategory("@@FETCH_STATUS", FunctionCategory.Cursor);

        //Date and Time Functions
        SetCategory("DATEADD", FunctionCategory.DateTime);
        // GETDATE and GETUTCDATE in this block were added with a "()" definition. The other date
        // and time names were added with parenthesized arguments.
        SetCategory("DATEDIFF", FunctionCategory.DateTime);
        SetCategory("DATENAME", FunctionCategory.DateTime);
        SetCategory("DATEPART", FunctionCategory.DateTime);
        SetCategory("DAY", FunctionCategory.DateTime);
        SetCategory("GETDATE", FunctionCategory.DateTime);
        SetCategory("GETUTCDATE", FunctionCategory.DateTime);
        SetCategory("MONTH", FunctionCategory.DateTime);
        SetCategory("YEAR ", FunctionCategory.DateTime);

        //Mathematical Functions
        SetCategory("ABS", FunctionCategory.Mathematical);
        // RAND has two entries above, one with no argument and one with a seed, and like the other
        // overloaded names it is named once here.
        SetCategory("DEGREES", FunctionCategory.Mathematical);
        SetCategory("RAND", FunctionCategory.Mathematical);
        SetCategory("ACOS", FunctionCategory.Mathematical);
        SetCategory("EXP", FunctionCategory.Mathematical);
        SetCategory("ROUND ", FunctionCategory.Mathematical);
        SetCategory("ASIN", FunctionCategory.Mathematical);
        SetCategory("FLOOR", FunctionCategory.Mathematical);
        SetCategory("SIGN ", FunctionCategory.Mathematical);
        SetCategory("ATAN", FunctionCategory.Mathematical);
        SetCategory("LOG", FunctionCategory.Mathematical);
        SetCategory("SIN ", FunctionCategory.Mathematical);
        SetCategory("ATN2", FunctionCategory.Mathematical);
        SetCategory("LOG10", FunctionCategory.Mathematical);
        SetCategory("SQUARE ", FunctionCategory.Mathematical);
        SetCategory("CEILING", FunctionCategory.Mathematical);
        SetCategory("PI", FunctionCategory.Mathematical);
        SetCategory("SQRT ", FunctionCategory.Mathematical);
        SetCategory("COS", FunctionCategory.Mathematical);
        SetCategory("POWER", FunctionCategory.Mathematical);
        SetCategory("TAN ", FunctionCategory.Mathematical);
        SetCategory("COT", FunctionCategory.Mathematical);
        SetCategory("RADIANS ", FunctionCategory.Mathematical);

        //Metadata Functions
        SetCategory("COL_LENGTH", FunctionCategory.Metadata);
        // fn_listextendedproperty is the first call in this block to pass true as the third
        // argument, and it has no AddFunction call above.
        SetCategory("fn_listextendedproperty ", FunctionCategory.Metadata, true);
        SetCategory("COL_NAME", FunctionCategory.Metadata);
        SetCategory("FULLTEXTCATALOGPROPERTY ", FunctionCategory.Metadata);
        SetCategory("COLUMNPROPERTY", FunctionCategory.Metadata);
        SetCategory("FULLTEXTSERVICEPROPERTY ", FunctionCategory.Metadata);
        SetCategory("DATABASEPROPERTY", FunctionCategory.Metadata);
        SetCategory("INDEX_COL ", FunctionCategory.Metadata);
        SetCategory("DATABASEPROPERTYEX", FunctionCategory.Metadata);
        SetCategory("INDEXKEY_PROPERTY ", FunctionCategory.Metadata);
        SetCategory("DB_ID", FunctionCategory.Metadata);
        SetCategory("INDEXPROPERTY ", FunctionCategory.Metadata);
        SetCategory("DB_NAME", FunctionCategory.Metadata);
        SetCategory("OBJECT_ID ", FunctionCategory.Metadata);
        SetCategory("FILE_ID", FunctionCategory.Metadata);
        SetCategory("OBJECT_NAME ", FunctionCategory.Metadata);
        SetCategory("FILE_NAME", FunctionCategory.Metadata);
        SetCategory("OBJECTPROPERTY ", FunctionCategory.Metadata);
        SetCategory("FILEGROUP_ID", FunctionCategory.Metadata);
        SetCategory("@@PROCID ", FunctionCategory.Metadata);
        SetCategory("FILEGROUP_NAME", FunctionCategory.Metadata);
        SetCategory("SQL_VARIANT_PROPERTY ", FunctionCategory.Metadata);
        SetCategory("FILEGROUPPROPERTY", FunctionCategory.Metadata);
        SetCategory("TYPEPROPERTY ", FunctionCategory.Metadata);
        SetCategory("FILEPROPERTY ", FunctionCategory.Metadata);

        //Rowset Functions
        SetCategory("CONTAINSTABLE", FunctionCategory.Rowset, true);
        // Every call in the rowset block passes true. CONTAINSTABLE has no AddFunction call above,
        // while the other five names in this block do.
        SetCategory("FREETEXTTABLE", FunctionCategory.Rowset, true);
        SetCategory("OPENDATASOURCE", FunctionCategory.Rowset, true);
        SetCategory("OPENQUERY", FunctionCategory.Rowset, true);
        SetCategory("OPENROWSET", FunctionCategory.Rowset, true);
        SetCategory("OPENXML", FunctionCategory.Rowset, true);

        //Security Functions
        SetCategory("fn_trace_geteventinfo", FunctionCategory.Security, true);
        // The security block mixes the fn_trace_ names, which pass true, with names such as
        // IS_SRVROLEMEMBER that use the two-argument form and so pass false.
        SetCategory("IS_SRVROLEMEMBER ", FunctionCategory.Security);
        SetCategory("fn_trace_getfilterinfo", FunctionCategory.Security, true);
        SetCategory("SUSER_SID ", FunctionCategory.Security);
        SetCategory("fn_trace_getinfo", FunctionCategory.Security, true);
        SetCategory("SUSER_SNAME ", FunctionCategory.Security);
        SetCategory("fn_trace_gettable", FunctionCategory.Security, true);
        SetCategory("USER_ID ", FunctionCategory.Security);
        SetCategory("HAS_DBACCESS", FunctionCategory.Security);
        SetCategory("USER ", FunctionCategory.Security);
        SetCategory("IS_MEMBER ", FunctionCategory.Security);

        //String Functions
        SetCategory("ASCII", FunctionCategory.String);
        // NCHAR, PATINDEX and most other names in the string block were added above, while CHAR
        // and SPACE were not.
        SetCategory("NCHAR", FunctionCategory.String);
        SetCategory("SOUNDEX ", FunctionCategory.String);
        SetCategory("CHAR", FunctionCategory.String);
        // PATINDEX is named here and again in the text and image block at the end, so it goes
        // through SetCategory twice with different categories.
        SetCategory("PATINDEX", FunctionCategory.String);
        SetCategory("SPACE ", FunctionCategory.String);
        SetCategory("CHARINDEX", FunctionCategory.String);
        SetCategory("REPLACE", FunctionCategory.String);
        SetCategory("STR", FunctionCategory.String);
        SetCategory("DIFFERENCE", FunctionCategory.String);
        SetCategory("QUOTENAME", FunctionCategory.String);
        SetCategory("STUFF ", FunctionCategory.String);
        SetCategory("LEFT", FunctionCategory.String);
        SetCategory("REPLICATE", FunctionCategory.String);
        SetCategory("SUBSTRING ", FunctionCategory.String);
        SetCategory("LEN", FunctionCategory.String);
        SetCategory("REVERSE", FunctionCategory.String);
        SetCategory("UNICODE ", FunctionCategory.String);
        SetCategory("LOWER", FunctionCategory.String);
        SetCategory("RIGHT", FunctionCategory.String);
        SetCategory("UPPER ", FunctionCategory.String);
        SetCategory("LTRIM", FunctionCategory.String);
        SetCategory("RTRIM ", FunctionCategory.String);

        //System Functions
        SetCategory("APP_NAME", FunctionCategory.System);
        // CASE, COLLATIONPROPERTY, CURRENT_TIMESTAMP, CURRENT_USER, DATALENGTH and IDENTITY in
        // this block have no AddFunction call above, while names such as CAST, CONVERT and
        // COALESCE do.
        SetCategory("CASE", FunctionCategory.System);
        SetCategory("CAST", FunctionCategory.System);
        SetCategory("CONVERT", FunctionCategory.System);
        SetCategory("COALESCE", FunctionCategory.System);
        SetCategory("COLLATIONPROPERTY", FunctionCategory.System);
        SetCategory("CURRENT_TIMESTAMP", FunctionCategory.System);
        SetCategory("CURRENT_USER", FunctionCategory.System);
        SetCategory("DATALENGTH", FunctionCategory.System);
        SetCategory("@@ERROR", FunctionCategory.System);
        // The three fn_ names in the system block pass true. fn_virtualfilestats is named again,
        // also with true, in the statistical block.
        SetCategory("fn_helpcollations", FunctionCategory.System, true);
        SetCategory("fn_servershareddrives", FunctionCategory.System, true);
        SetCategory("fn_virtualfilestats", FunctionCategory.System, true);
        SetCategory("FORMATMESSAGE", FunctionCategory.System);
        SetCategory("GETANSINULL", FunctionCategory.System);
        SetCategory("HOST_ID", FunctionCategory.System);
        SetCategory("HOST_NAME", FunctionCategory.System);
        SetCategory("IDENT_CURRENT", FunctionCategory.System);
        SetCategory("IDENT_INCR", FunctionCategory.System);
        SetCategory("IDENT_SEED", FunctionCategory.System);
        SetCategory("@@IDENTITY", FunctionCategory.System);
        SetCategory("IDENTITY", FunctionCategory.System);
        SetCategory("ISDATE", FunctionCategory.System);
        SetCategory("ISNULL", FunctionCategory.System);
        SetCategory("ISNUMERIC", FunctionCategory.System);
        SetCategory("NEWID", FunctionCategory.System);
        SetCategory("NULLIF", FunctionCategory.System);
        SetCategory("PARSENAME", FunctionCategory.System);
        SetCategory("PERMISSIONS", FunctionCategory.System);
        SetCategory("@@ROWCOUNT", FunctionCategory.System);
        SetCategory("ROWCOUNT_BIG", FunctionCategory.System);
        SetCategory("SCOPE_IDENTITY", FunctionCategory.System);
        SetCategory("SERVERPROPERTY", FunctionCategory.System);
        SetCategory("SESSIONPROPERTY", FunctionCategory.System);
        SetCategory("SESSION_USER", FunctionCategory.System);
        SetCategory("STATS_DATE", FunctionCategory.System);
        SetCategory("SYSTEM_USER", FunctionCategory.System);
        SetCategory("@@TRANCOUNT", FunctionCategory.System);
        SetCategory("USER_NAME ", FunctionCategory.System);

        //System Statistical Functions
        SetCategory("@@CONNECTIONS", FunctionCategory.SystemStatistical);
        SetCategory("@@PACK_RECEIVED ", FunctionCategory.SystemStatistical);
        SetCategory("@@CPU_BUSY", FunctionCategory.SystemStatistical);
        SetCategory("@@PACK_SENT ", FunctionCategory.SystemStatistical);
        // Second SetCategory call for fn_virtualfilestats, after the one in the system block. The
        // category it ends up with depends on how SetCategory handles a name it has already been
        // given.
        SetCategory("fn_virtualfilestats", FunctionCategory.SystemStatistical, true);
        SetCategory("@@TIMETICKS ", FunctionCategory.SystemStatistical);
        SetCategory("@@IDLE", FunctionCategory.SystemStatistical);
        SetCategory("@@TOTAL_ERRORS ", FunctionCategory.SystemStatistical);
        SetCategory("@@IO_BUSY", FunctionCategory.SystemStatistical);
        SetCategory("@@TOTAL_READ ", FunctionCategory.SystemStatistical);
        SetCategory("@@PACKET_ERRORS", FunctionCategory.SystemStatistical);
        SetCategory("@@TOTAL_WRITE ", FunctionCategory.SystemStatistical);

        //Text and Image Functions
        SetCategory("PATINDEX", FunctionCategory.TextImage);
        // PATINDEX was already passed to SetCategory in the string block. As with
        // fn_virtualfilestats, the order of the two calls decides which one comes last.
        SetCategory("TEXTPTR", FunctionCategory.TextImage);
        SetCategory("TEXTVALID", FunctionCategory.TextImage);


        // BuildCaseLists runs only after all entries exist and all SetCategory calls are done.
        // upperCaseFunctions and lowerCaseFunctions were cleared at the top of this method, and
        // AppendFunctions copies from them. Moving this call earlier would run it before the later
        // entries and categories are in place.
        BuildCaseLists();
    }

    /// <summary>
    /// Appends the entry to the end of allFunctions, so list order matches call order. It does not
    /// check for null or for an entry with the same name or caption, so repeated calls keep every
    /// copy. It does not touch either case list.
    /// </summary>
    private static void AddFunction(SqlFunctionEntry function)
    {
        allFunctions.Add(function);
    }
    
    
    /// <summary>
    /// Two-argument form used by most category calls. It forwards to the three-argument overload
    /// with false, so a call written without the flag behaves the same as one that passes false
    /// explicitly.
    /// </summary>
    private static void SetCategory(string name, FunctionCategory functionCategory)
    {
        SetCategory(name, functionCategory, false);
    }
    
    
    /// <summary>
    /// Private, so entries can only be created inside the class, as LoadFunctions does. The
    /// definition is not stored on its own; it is joined onto the name to build the caption.
    /// </summary>
    private SqlFunctionEntry(string name, string definition, string description)
    {
        // The category starts at zero, its value before any SetCategory call touches the entry.
        category = 0;
        returnsTable = false;
        this.name = name;
        // No separator or trimming is applied. "DB_NAME" with "(database_id)" gives
        // "DB_NAME(database_id)", and "FORMATMESSAGE" with "( msg_number , param_value [ ,...n ])"
        // keeps the space after the opening parenthesis.
        caption = name + definition;
        this.description = description;
    }

    /// <summary>
    /// Shared static lists backing the whole catalog. They are created by their field initializers,
    /// so the first Count check in AppendFunctions sees an empty list rather than null.
    /// upperCaseFunctions and lowerCaseFunctions are the two lists AppendFunctions hands out.
    /// </summary>
    static ArrayList upperCaseFunctions = new ArrayList();
    static ArrayList lowerCaseFunctions = new ArrayList();
    /// <summary>
    /// Master list of every entry in the order AddFunction received them, duplicates included. Its
    /// Count is what AppendFunctions uses to decide whether LoadFunctions still has to run.
    /// </summary>
    static ArrayList allFunctions = new ArrayList();
}
