/*
 * Builds the T-SQL text that reads a database's schema from the SQL Server catalog views, with one
 * query per object kind: columns, indexes, statistics, keys, constraints, triggers, modules,
 * permissions, principals, Service Broker objects, partitions and module text. The class holds no
 * state and opens no connection; every method only assembles and returns a string for a caller to
 * run. Five methods take an optional since moment and add a modify_date condition so only objects
 * changed from then on come back. Several companion methods return just the object ids that match
 * a row query's base filter. Some methods return null in place of a query, and most are virtual so
 * a subclass can replace single queries.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Registration;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    //This is the Get SQL scripts for 2005+ specification
    internal class DMVQueryTextProvider2005 : IDMVQueryTextProvider, IIncrementalRegistrationQueryTextProvider
    {
        /// <summary>
        /// Returns one row per column of every object of type U, FT, TF, IF or TT whose schema
        /// resolves. Length halves max_length for nchar and nvarchar, because the catalog counts
        /// bytes and these types use two bytes per character: an nvarchar(50) column stores 100 and
        /// reports 50, while MAX columns store -1 and stay -1 because the &gt;=0 test fails.
        /// BaseTypeName comes from the sys.types row whose system_type_id equals its user_type_id,
        /// the built-in type beneath an alias type.
        /// </summary>
        public virtual string GetSqlFieldScript(DateTime? since = null)
        {
            // Identity values are cast to DECIMAL(38) and set to 0 for non-identity columns, so
            // every row carries numbers of one type. IsBoundDefault is 1 only when the default
            // object has parent_object_id 0, a standalone default bound to the column; a column
            // without a default gets a null parent, which falls to ELSE and gives 0. The fixed
            // text ends inside the WHERE clause, so each fragment appended below has to begin with
            // AND.
            var sql = new StringBuilder(@"
SELECT t.name AS TableName, 
t.object_id AS ParentObjectId, 
sc.name AS SchemaName, 
c.name AS ColumnName, 
c.column_id AS ColumnID, 
c.precision AS [Precision],
types.name AS TypeName,
basetypes.name AS BaseTypeName,
st.name AS TypeSchemaName,
CASE WHEN c.max_length>=0 AND basetypes.name IN (N'nchar', N'nvarchar') THEN c.max_length/2 ELSE c.max_length END AS Length,
c.scale AS Scale,
CONVERT(bit, c.is_identity) AS [Identity],
CONVERT(bit, c.is_computed) AS [IsComputed],
CONVERT(bit, ISNULL(ic.is_not_for_replication,0)) AS NotForReplication,
CAST(ISNULL(ic.seed_value,0) AS DECIMAL(38)) AS IdentitySeed,
CAST(ISNULL(ic.last_value,0) AS DECIMAL(38)) AS IdentityCurrent,
ISNULL(ic.increment_value,0) AS IdentityIncrement,
CONVERT(bit, c.is_nullable) AS AllowNulls,
c.default_object_id AS DefaultTextID,
ds.name AS DefaultName,
c.default_object_id AS defaultid,
dsc.name AS DefaultSchemaName,
CONVERT(bit, CASE ds.parent_object_id WHEN 0 THEN 1 ELSE 0 END) AS IsBoundDefault,
CONVERT(bit, CASE dc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,
rs.name AS RuleName,
rsc.name AS RuleSchemaName,
CONVERT(bit, CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
                cc.definition AS ComputedText,
c.is_rowguidcol AS IsRowGuidCol,
c.collation_name AS Collation,
fi.language_id AS FullTextLanguage,
fisc.name AS FullTextTypeColumn,
c.is_xml_document AS XMLDocument,
xscs.name AS XMLCollection,
xsc.name AS XMLCollectionSchemaName,
t.type AS type,
CONVERT(bit, ISNULL(cc.is_persisted, 0)) AS [IsPersisted]
FROM sys.columns c INNER JOIN sys.objects t WITH (NOLOCK) ON c.object_id=t.object_id
LEFT JOIN sys.default_constraints dc ON c.default_object_id = dc.object_id
LEFT JOIN sys.schemas sc WITH (NOLOCK) ON t.schema_id=sc.schema_id
LEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id
LEFT JOIN sys.types types WITH (NOLOCK) ON c.user_type_id=types.user_type_id
LEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id
LEFT JOIN sys.identity_columns ic WITH (NOLOCK) ON ic.object_id=c.object_id AND ic.column_id=c.column_id
LEFT JOIN sys.objects ds WITH (NOLOCK) ON ds.object_id=c.default_object_id
LEFT JOIN sys.objects rs WITH (NOLOCK) ON rs.object_id=c.rule_object_id
LEFT JOIN sys.fulltext_index_columns fi WITH (NOLOCK) ON fi.object_id=c.object_id AND fi.column_id=c.column_id
LEFT JOIN sys.columns fisc WITH (NOLOCK) ON fi.type_column_id = fisc.column_id AND fisc.object_id=c.object_id
LEFT JOIN sys.computed_columns cc WITH (NOLOCK) ON cc.object_id=c.object_id AND cc.column_id=c.column_id
LEFT JOIN sys.schemas dsc WITH (NOLOCK) ON dsc.schema_id=ds.schema_id
LEFT JOIN sys.schemas rsc WITH (NOLOCK) ON rsc.schema_id=rs.schema_id
LEFT JOIN sys.xml_schema_collections xscs WITH (NOLOCK) ON xscs.xml_collection_id=c.xml_collection_id
LEFT JOIN sys.schemas xsc WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id
WHERE t.type IN ('U', 'FT', 'TF', 'IF', 'TT')");
            // The "s" format renders the moment as yyyy-MM-ddTHH:mm:ss without regard to culture,
            // and SQL Server reads that ISO form the same way under any language setting. The
            // filter tests the modify date of the parent object, so a changed table returns all of
            // its columns, and rows whose modify date is null are kept.
            if (since != null)
                sql.AppendLine(string.Format("AND(t.modify_date >= '{0}' OR t.modify_date IS NULL)", since.Value.ToString("s")));
            // Ordering by object id and then column id keeps each object's columns together and in
            // declared order. That is the order in which the ids from
            // GetSqlFieldParentObjectIdScript ascend.
            sql.Append(@"AND sc.name IS NOT NULL
ORDER BY c.object_id, c.column_id");
            return sql.ToString();
        }

        /// <summary>
        /// Returns the distinct ids of objects that own indexes, using the same index type, object
        /// type and hypothetical filter as GetSqlIndexScript but without its since condition. Index
        /// types 0 to 3 cover heaps, clustered, nonclustered and XML indexes. Ids come out in
        /// ascending order.
        /// </summary>
        public virtual string GetSqlIndexParentObjectIdScript()
        {
            return @"
SELECT DISTINCT(i.object_id) AS id
FROM sys.indexes i WITH (NOLOCK)
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id = i.object_id
WHERE i.type IN (0, 1, 2, 3) AND o.type IN ('U', 'V', 'TF', 'TT') AND i.is_hypothetical = 0
ORDER BY i.object_id
";
        }

        /// <summary>
        /// Returns the distinct ids of the objects whose columns GetSqlFieldScript lists. It uses
        /// the same object type list, but it has neither the since condition nor the test for a
        /// non-null schema name.
        /// </summary>
        public string GetSqlFieldParentObjectIdScript()
        {
            return @"
SELECT DISTINCT(t.object_id) AS id
FROM sys.columns c INNER JOIN sys.objects t WITH (NOLOCK) ON c.object_id=t.object_id
WHERE t.type IN ('U', 'FT', 'TF', 'IF', 'TT')
ORDER BY t.object_id";
        }

        /// <summary>
        /// Collects one row per index column into the temporary table #RG_TMP_indexes and then
        /// reads it back sorted. A heap or an index without index_columns rows still yields one
        /// row, with null column data, because the joins are LEFT. Statistics is the constant 0,
        /// which sets these rows apart from the rows of GetSqlStatisticsScript, where it is 1.
        /// </summary>
        public virtual string GetSqlIndexScript(DateTime? since = null)
        {
            // The temporary table is dropped first when it already exists, because SELECT INTO
            // fails on an existing table and a second run in the same session would otherwise
            // error. For XML indexes (type 3), NoRecompute is read from the stats of a child
            // object of the table that carries the index's name; other indexes take it from
            // sys.stats matched by name. The xi join looks up the name of the index that a
            // secondary XML index is built on.
            var sql = new StringBuilder(@"
if object_id('tempdb..#RG_TMP_indexes') is not null drop table #RG_TMP_indexes
SELECT 
CONVERT(bit, CASE i.type WHEN 1 THEN 1 ELSE 0 END) AS [Clustered],
CONVERT(bit, CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,
i.is_unique AS [Unique],
ic.is_included_column AS [Included],
i.is_unique_constraint AS UniqueConstraint,
i.is_primary_key AS [Primary],
i.ignore_dup_key AS IgnoreDupKey,
i.is_padded AS IsPadIndex,
CONVERT(bit, CASE WHEN o.type='U' THEN 1 ELSE 0 END) AS IsTable,
CONVERT(bit, CASE WHEN o.type='V' THEN 1 ELSE 0 END) AS IsView,
CONVERT(bit, CASE WHEN fi.object_id IS NOT NULL THEN 1 ELSE 0 END) AS FullTextKey,
fg.name AS FileGroup,
o.name AS ParentName,
os.name AS SchemaName,
i.name AS IndexName,
i.fill_factor AS [FillFactor],
c.name AS ColumnName,
ic.is_descending_key AS Descending,
CONVERT (bit, 0) AS [Statistics],
CASE WHEN i.type = 3
    THEN (SELECT nrp.no_recompute from sys.objects nro
        JOIN sys.stats nrp ON nro.object_id = nrp.object_id
        WHERE nro.parent_object_id = o.object_id AND nrp.name = i.name)
    ELSE s.no_recompute END AS NoRecompute,
0 AS IsIncremental,
i.data_space_id,
fg.type AS dataspacetype,
i.index_id AS indexid,
x.using_xml_index_id AS [UsingIndex],
xi.name AS [UsingIndexName],
x.secondary_type AS [SecondaryXmlType],
ic.key_ordinal AS key_ordinal,
ic.partition_ordinal,
i.allow_row_locks,
i.allow_page_locks,
i.is_disabled,
i.object_id AS ParentObjectId,
CONVERT(bit, CASE kc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,
(CASE WHEN x.using_xml_index_id IS NOT NULL THEN 1 ELSE 0 END) AS xml_index_type

INTO #RG_TMP_indexes

FROM sys.indexes i WITH (NOLOCK)
LEFT JOIN sys.key_constraints kc WITH (NOLOCK) ON kc.parent_object_id = i.object_id AND kc.unique_index_id = i.index_id
LEFT JOIN sys.data_spaces fg WITH (NOLOCK) ON fg.data_space_id=i.data_space_id
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.index_id=i.index_id
LEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id
LEFT JOIN sys.stats s WITH (NOLOCK) on s.object_id=i.object_id AND s.name=i.name
LEFT JOIN sys.xml_indexes x WITH (NOLOCK) on i.object_id=x.object_id AND i.index_id=x.index_id
LEFT JOIN sys.xml_indexes xi WITH (NOLOCK) on i.object_id=xi.object_id AND x.using_xml_index_id = xi.index_id
LEFT JOIN sys.fulltext_indexes fi WITH (NOLOCK) on fi.object_id = i.object_id AND fi.unique_index_id = i.index_id
WHERE 
i.type IN (0, 1, 2, 3)
AND o.type IN ('U', 'V', 'TF', 'TT')
AND i.is_hypothetical = 0
");


            // The condition tests the parent object's modify date, so a changed table or view
            // brings back every one of its indexes. It joins the WHERE clause before the semicolon
            // ends the SELECT INTO.
            if (since != null)
                sql.AppendLine(string.Format("AND (o.modify_date >= '{0}' OR o.modify_date IS NULL)", since.Value.ToString("s")));

            // The semicolon ends the SELECT INTO, and the second statement returns the rows. SQL
            // Server sorts NULL first in ascending order, so within one object the rows with a
            // null SecondaryXmlType come before secondary XML indexes; after that the sort goes by
            // index id and key ordinal.
            sql.Append(@";
SELECT * FROM #RG_TMP_indexes
ORDER BY ParentObjectId, SecondaryXmlType, indexid, key_ordinal;");
            return sql.ToString();
        }

        /// <summary>
        /// Returns user-created statistics on tables, views and TF functions in the same column
        /// names as the index rows, with Statistics set to 1. Index-only flags are the constant 0,
        /// FileGroup and dataspacetype are the literal PRIMARY, and data_space_id is 1. It stops at
        /// SecondaryXmlType and lacks the later columns of the index query. There is one row per
        /// statistics column, ordered by object id and then statistics name.
        /// </summary>
        public virtual string GetSqlStatisticsScript()
        {
            return @"
SELECT 
CONVERT(bit, 0) AS [Clustered],
CONVERT(bit, 0) AS Xml,
CONVERT(bit, 0) AS [Unique],
CONVERT(bit, 0) AS [Included],
CONVERT(bit, 0) AS UniqueConstraint,
CONVERT(bit, 0) AS [Primary],
CONVERT(bit, 0) AS IgnoreDupKey,
CONVERT(bit, 0) AS IsPadIndex,
CONVERT(bit, CASE WHEN o.type='U' THEN 1 ELSE 0 END) AS IsTable,
CONVERT(bit, CASE WHEN o.type='V' THEN 1 ELSE 0 END) AS IsView,
CONVERT(bit, 0) AS FullTextKey,
N'PRIMARY' AS FileGroup,
o.name AS ParentName,
os.name AS SchemaName,
i.name AS IndexName,
0 AS [FillFactor],
c.name AS ColumnName,
CONVERT(bit, 0) AS Descending,
CONVERT (bit, 1) AS [Statistics],
no_recompute AS NoRecompute,
0 AS IsIncremental,
1 as data_space_id,
N'PRIMARY' AS dataspacetype,
i.stats_id AS indexid,
null AS [UsingIndex],
null AS [UsingIndexName],
null AS [SecondaryXmlType]
FROM sys.stats i WITH (NOLOCK)
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.stats_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.stats_id=i.stats_id
LEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id
WHERE o.type IN ('U', 'V', 'TF') AND
i.user_created=1
ORDER BY i.object_id, i.name";
        }

        /// <summary>
        /// Returns one row per column pair of each foreign key, with the names of the referencing
        /// and referenced tables and their schemas. Inner joins drop any key whose objects or
        /// columns do not resolve. Ordering by constraint name and then constraint_column_id keeps
        /// the columns of a multi-column key together and in key order. WithNoCheck carries
        /// is_not_trusted, and is_system_named is turned into a bit that is 0 unless the flag is 1.
        /// </summary>
        public virtual string GetSqlKeyScript() {
            return @"
SELECT 
fs.name AS TableName,
fschemas.name AS TableOwner,
rs.name AS ReferencedTableName, 
rschemas.name AS ReferencedTableOwner,
sfk.name AS ConstraintName,
fc.name AS FieldName,
rc.name AS ReferencedFieldName,
sfk.is_disabled AS Disabled,
sfk.is_not_for_replication AS IsNotForReplication,
sfk.update_referential_action AS UpdateReferentialAction,
sfk.delete_referential_action AS DeleteReferentialAction,
sfk.is_not_trusted AS WithNoCheck,
CONVERT(bit, CASE sfk.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,
sfk.object_id AS ObjectID

FROM sys.foreign_keys AS sfk WITH (NOLOCK)
INNER JOIN sys.foreign_key_columns AS sfkc WITH (NOLOCK) ON sfk.object_id=sfkc.constraint_object_id
INNER JOIN sys.objects fs WITH (NOLOCK)  ON sfk.parent_object_id=fs.object_id
INNER JOIN sys.objects rs WITH (NOLOCK)  ON sfk.referenced_object_id=rs.object_id 
LEFT JOIN sys.schemas fschemas WITH (NOLOCK)  ON fschemas.schema_id=fs.schema_id
LEFT JOIN sys.schemas rschemas WITH (NOLOCK)  ON rschemas.schema_id=rs.schema_id
INNER JOIN sys.columns fc WITH (NOLOCK)  ON sfkc.parent_column_id=fc.column_id AND fc.object_id=sfkc.parent_object_id
INNER JOIN sys.columns rc WITH (NOLOCK)  ON sfkc.referenced_column_id=rc.column_id AND rc.object_id=sfkc.referenced_object_id
ORDER BY sfk.name, sfkc.constraint_column_id
";
        }

        /// <summary>
        /// Returns each check constraint with its table, schema and definition text. A table-level
        /// constraint has parent_column_id 0, which matches no column, so its ColumnName is null
        /// through the LEFT JOIN. Rows are ordered by table name and then constraint name.
        /// </summary>
        public virtual string GetSqlConstraintScript()
        {
            return @"
SELECT so.name AS TableName,
ss.name AS TableOwner, 
cc.name AS ConstraintName,
cc.object_id AS Constraint_id,
cc.is_not_for_replication AS NotForReplication,
cc.is_not_trusted AS WithNoCheck,
cc.is_disabled AS Disabled,
sc.name AS ColumnName,
cc.parent_column_id AS colid, 
cc.definition AS Text,
CONVERT(bit, CASE cc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named
FROM sys.check_constraints cc WITH (NOLOCK) 
INNER JOIN sys.objects so WITH (NOLOCK) ON so.object_id=cc.parent_object_id 
LEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=so.schema_id
LEFT JOIN sys.columns sc  WITH (NOLOCK) ON sc.column_id=cc.parent_column_id AND sc.object_id=cc.parent_object_id 
ORDER BY so.name, cc.name
";
        }

        /// <summary>
        /// Returns DML triggers of type TR or TA, with module settings from sys.sql_modules or
        /// sys.assembly_modules and the table or view they belong to. The trigger_events join gives
        /// one row per event, so a trigger that fires on two events appears twice.
        /// null_on_null_input prefers the assembly module's value. execute_as_owner is 1 when the
        /// principal id is -2, the value the catalog uses for EXECUTE AS OWNER. IsAfterTrigger is
        /// the bitwise NOT of is_instead_of_trigger. No ORDER BY is given.
        /// </summary>
        public virtual string GetSqlTriggerScript()
        {
            // For an assembly module, the first CASE inside the COALESCE gives 1 or 0 and decides
            // the result. For a SQL module, that first CASE is NULL, so the second CASE on sm
            // decides. A trigger with neither kind of module gets 0. encrypted is 1 whenever the
            // definition is null.
            return @"
SELECT s.name AS TriggerName, 
p.name AS TriggerOwner,
ss.name AS SchemaName,
s.object_id AS id,
CONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,
CONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,
CONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,
s.type AS ProcedureType,
am.assembly_class,
am.assembly_method,
CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,
COALESCE(p2.name,p3.name) AS execute_as,
CONVERT(bit, COALESCE(
	CASE WHEN am.object_id IS NULL THEN NULL WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END,
	CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END)) AS execute_as_owner,
a.name AS assembly,
o.name AS ParentName,
o.object_id AS ParentID,
os.name AS ParentSchema,
t.type AS TriggerType,
t.is_instead_of_trigger AS IsInsteadOfTrigger,
~t.is_instead_of_trigger AS IsAfterTrigger,
CONVERT(bit, CASE WHEN o.type = 'U' THEN 1 ELSE 0 END) AS IsTable,
CONVERT(bit, CASE WHEN o.type = 'V' THEN 1 ELSE 0 END) AS IsView,
e.type AS EventType,
e.is_first AS FireFirst,
e.is_last AS FireLast,
case when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted,
t.is_not_for_replication AS NotForReplication,
t.is_disabled AS IsDisabled

FROM sys.objects s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id
LEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id
LEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id
INNER JOIN sys.triggers t WITH(NOLOCK) ON t.object_id=s.object_id
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=t.parent_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.trigger_events e WITH (NOLOCK) on e.object_id=s.object_id

WHERE s.type IN ('TR', 'TA')
";

        }

        /// <summary>
        /// Returns database-level DDL triggers, meaning those with parent_class 0, and excludes
        /// shipped ones. It yields one row per event type, so rows are ordered by trigger id and
        /// then event type, and the rows of one trigger are adjacent. Module settings and the
        /// EXECUTE AS principal name are taken from either the SQL module or the assembly module,
        /// as in the DML trigger query.
        /// </summary>
        public virtual string GetSqlDdlTriggerScript()
        {
            return @"
SELECT t.name AS DdlTriggerName,
t.object_id AS id,
t.type AS DdlTriggerType,
is_instead_of_trigger AS IsInsteadOfTrigger,
is_disabled AS IsDisabled,
am.assembly_class,
am.assembly_method,
CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,
CONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,
CONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,
CONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,
COALESCE(p2.name, p3.name) AS execute_as,
a.name AS assembly,
e.type_desc AS EventType,
case when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted
FROM sys.triggers t
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=t.object_id
LEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=t.object_id
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id
LEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id
LEFT JOIN sys.trigger_events e WITH (NOLOCK) on e.object_id=t.object_id
WHERE parent_class = 0 AND is_ms_shipped = 0
ORDER BY id, e.type
";
        }

        /// <summary>
        /// Returns functions of types IF, FN, TF, FT, FS and AF with their module settings, modify
        /// date and assembly binding. The final CASE removes shipped objects and any object that
        /// has an object-level extended property (class 1, minor_id 0) named
        /// microsoft_database_tools_support. The CAST to bit compared with 0 keeps only objects
        /// that neither test marks. The same filter appears in the procedure, procedure id and
        /// table queries.
        /// </summary>
        public virtual string GetSqlFunctionScript()
        {
            return @"
SELECT s.name AS FunctionName, 
p.name AS FunctionOwner,
ss.name AS SchemaName,
s.object_id AS id,
s.modify_date as LastModified,
CONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,
CONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,
CONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,
s.type AS FunctionType,
am.assembly_class,
am.assembly_method,
CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,
COALESCE(p2.name,p3.name) AS execute_as,
CONVERT(bit, COALESCE(
	CASE WHEN am.object_id IS NULL THEN NULL WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END,
	CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END)) AS execute_as_owner,
a.name AS assembly,
case when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted
FROM sys.objects s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id
LEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id
LEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id
WHERE s.type IN (N'IF', N'FN', N'TF', N'FT', N'FS', N'AF') AND
(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1
            WHEN (SELECT major_id FROM sys.extended_properties WHERE 
                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND 
                  name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
            ELSE 0
END AS bit)=0)
";
        }

        /// <summary>
        /// Combines four UNION ALL branches that share one column list. The first branch gives
        /// object-level permissions on schema objects (class 1, minor_id 0), grouped so duplicate
        /// rows collapse, with ColumnPermissionID 0. The second and third give column-level
        /// permissions. The fourth gives permissions on every class other than objects.
        /// ColumnPermissionID groups the column rows of one grant: it is positive in the second
        /// branch and negative in the third.
        /// </summary>
        public virtual string GetSqlPermissionScript()
        {
            // In the second branch, the global ROW_NUMBER minus the per-partition ROW_NUMBER, plus
            // 1, is constant within a partition, because the global order sorts by the partition
            // keys first. For example, group A at global rows 1 to 3 gives 1-1+1, 2-2+1 and 3-3+1,
            // all equal to 1; group B at global rows 4 and 5 gives 4 twice. Each group's id is
            // therefore its first global row number. The third branch reverses the subtraction and
            // subtracts 1, giving -1 and -4 for the same layout, so its ids cannot collide with
            // the second branch or with 0.
            return @"
SELECT CAST(0 AS INT) AS ColumnPermissionID
     , sp.grantee_principal_id AS uid
     , su.name AS UserName
     , OBJECT_NAME(sp.major_id) AS ObjectName
     , SCHEMA_NAME(so.schema_id) AS ObjectOwner
     , 1 AS class
     , sp.permission_name
     , sp.state
     , so.type AS ObjectType
     , CONVERT(INT, NULL) AS columns
  FROM sys.database_permissions AS sp WITH (NOLOCK)
 INNER JOIN sys.database_principals su WITH (NOLOCK)
    ON su.principal_id = sp.grantee_principal_id
 INNER JOIN sys.objects so WITH (NOLOCK)
    ON so.object_id    = sp.major_id
 WHERE sp.major_id                                                      > 0
   AND sp.class                                                         = 1
   AND sp.minor_id                                                      = 0
   AND ( sp.type IN ( 'IN', 'DL', 'EX' )
      OR CHARINDEX(sp.type, 'CRFNCRTBCRDBCRVWCRPRBADBCRDFBALOCRRU') % 4 > 0
   )
   AND so.schema_id IS NOT NULL
 GROUP BY sp.major_id
        , sp.grantee_principal_id
        , sp.grantor_principal_id
        , sp.permission_name
        , sp.state
        , so.type
        , su.name
        , so.schema_id
UNION ALL
SELECT CAST((ROW_NUMBER() OVER (ORDER BY sp.major_id
                                       , sp.grantee_principal_id
                                       , sp.grantor_principal_id
                                       , sp.permission_name
                                       , spParent.state
                                       , so.type
                                       , su.name
                                       , so.schema_id
                                       , sp.permission_name
                                       , sp.minor_id
                          ) - ROW_NUMBER() OVER (PARTITION BY sp.major_id
                                                            , sp.grantee_principal_id
                                                            , sp.grantor_principal_id
                                                            , sp.permission_name
                                                            , spParent.state
                                                            , so.type
                                                            , su.name
                                                            , so.schema_id
                                                            , sp.permission_name
                                                 ORDER BY sp.minor_id
                                           ) + 1
            ) AS INT) AS ColumnPermissionID
     , sp.grantee_principal_id AS uid
     , su.name AS UserName
     , OBJECT_NAME(sp.major_id) AS ObjectName
     , SCHEMA_NAME(so.schema_id) AS ObjectOwner
     , 1 AS class
     , sp.permission_name
     , spParent.state
     , so.type AS ObjectType
     , CASE spParent.state
            WHEN 'R' THEN CONVERT(INT, NULL)
            ELSE sp.minor_id END AS columns
  FROM sys.database_permissions AS sp WITH (NOLOCK)
 INNER JOIN sys.database_permissions AS spParent
    ON spParent.class                = 1
   AND spParent.major_id             = sp.major_id
   AND spParent.minor_id             = 0
   AND spParent.grantee_principal_id = sp.grantee_principal_id
   AND spParent.grantor_principal_id = sp.grantor_principal_id
   AND spParent.permission_name      = sp.permission_name
   AND spParent.state                <> 'R'
 INNER JOIN sys.database_principals su WITH (NOLOCK)
    ON su.principal_id               = sp.grantee_principal_id
 INNER JOIN sys.objects so WITH (NOLOCK)
    ON so.object_id                  = sp.major_id
 WHERE sp.major_id > 0
   AND sp.class    = 1
   AND sp.type IN ( 'RF', 'SL', 'UP', 'AL', 'CL', 'RC', 'VW', 'TO', 'VWCT' )
   AND so.schema_id IS NOT NULL
UNION ALL
SELECT CAST((ROW_NUMBER() OVER (PARTITION BY sp.major_id
                                           , sp.grantee_principal_id
                                           , sp.grantor_principal_id
                                           , sp.permission_name
                                           , so.type
                                           , sp.state
                                ORDER BY sp.minor_id
                          ) - ROW_NUMBER() OVER (ORDER BY sp.major_id
                                                        , sp.grantee_principal_id
                                                        , sp.grantor_principal_id
                                                        , sp.permission_name
                                                        , so.type
                                                        , sp.state
                                                        , sp.minor_id
                                           ) - 1
            ) AS INT) AS ColumnPermissionID
     , sp.grantee_principal_id AS uid
     , su.name AS UserName
     , OBJECT_NAME(sp.major_id) AS ObjectName
     , SCHEMA_NAME(so.schema_id) AS ObjectOwner
     , 1 AS class
     , sp.permission_name
     , sp.state
     , so.type AS ObjectType
     , minor_id AS columns
  FROM sys.database_permissions AS sp WITH (NOLOCK)
 INNER JOIN sys.database_principals su WITH (NOLOCK)
    ON su.principal_id = sp.grantee_principal_id
 INNER JOIN sys.objects so WITH (NOLOCK)
    ON so.object_id    = sp.major_id
 WHERE sp.major_id > 0
   AND class       = 1
   AND minor_id    <> 0
   AND state       <> 'R'
   AND so.schema_id IS NOT NULL
UNION ALL
SELECT CAST(0 AS INT) AS ColumnPermissionID
     , sp.grantee_principal_id AS uid
     , su.name AS UserName
     , CASE sp.class
            WHEN 3 THEN (SELECT TOP 1 sch2.name
                           FROM sys.schemas sch2 WITH (NOLOCK)
                          WHERE sch2.schema_id = sp.major_id
            )
            WHEN 4 THEN (SELECT TOP 1 sp2.name
                           FROM sys.database_principals sp2 WITH (NOLOCK)
                          WHERE sp2.principal_id = sp.major_id
            )
            WHEN 5 THEN (SELECT TOP 1 sa2.name
                           FROM sys.assemblies sa2 WITH (NOLOCK)
                          WHERE sa2.assembly_id = sp.major_id
            )
            WHEN 6 THEN (SELECT TOP 1 st2.name
                           FROM sys.types st2 WITH (NOLOCK)
                          WHERE st2.user_type_id = sp.major_id
            )
            WHEN 10 THEN (SELECT TOP 1 sx2.name
                            FROM sys.xml_schema_collections sx2 WITH (NOLOCK)
                           WHERE sx2.xml_collection_id = sp.major_id
            )
            WHEN 15 THEN (SELECT TOP 1 smt2.name
                            FROM sys.service_message_types smt2 WITH (NOLOCK)
                           WHERE smt2.message_type_id = sp.major_id
            ) COLLATE DATABASE_DEFAULT
            WHEN 16 THEN (SELECT TOP 1 ssc2.name
                            FROM sys.service_contracts ssc2 WITH (NOLOCK)
                           WHERE ssc2.service_contract_id = sp.major_id
            )
            WHEN 17 THEN (SELECT TOP 1 ss2.name
                            FROM sys.services ss2 WITH (NOLOCK)
                           WHERE ss2.service_id = sp.major_id
            )
            WHEN 18 THEN (SELECT TOP 1 srs2.name
                            FROM sys.remote_service_bindings srs2 WITH (NOLOCK)
                           WHERE srs2.remote_service_binding_id = sp.major_id
            )
            WHEN 19 THEN (SELECT TOP 1 sr2.name
                            FROM sys.routes sr2 WITH (NOLOCK)
                           WHERE sr2.route_id = sp.major_id
            )
            WHEN 23 THEN (SELECT TOP 1 sft2.name
                            FROM sys.fulltext_catalogs sft2 WITH (NOLOCK)
                           WHERE sft2.fulltext_catalog_id = sp.major_id
            )
            WHEN 24 THEN (SELECT TOP 1 ssk2.name
                            FROM sys.symmetric_keys ssk2 WITH (NOLOCK)
                           WHERE ssk2.symmetric_key_id = sp.major_id
            )
            WHEN 26 THEN (SELECT TOP 1 sak2.name
                            FROM sys.asymmetric_keys sak2 WITH (NOLOCK)
                           WHERE sak2.asymmetric_key_id = sp.major_id
            )
            WHEN 25 THEN (SELECT TOP 1 sc2.name
                            FROM sys.certificates sc2 WITH (NOLOCK)
                           WHERE sc2.certificate_id = sp.major_id
            )
            ELSE N'' END AS ObjectName
     , CASE sp.class
            WHEN 10 THEN SCHEMA_NAME((   SELECT TOP 1 sx2.schema_id
                                           FROM sys.xml_schema_collections sx2 WITH (NOLOCK)
                                          WHERE sx2.xml_collection_id = sp.major_id
                                     )
                         )
            WHEN 6 THEN SCHEMA_NAME((   SELECT TOP 1 st2.schema_id
                                          FROM sys.types st2 WITH (NOLOCK)
                                         WHERE st2.user_type_id = sp.major_id
                                    )
                        )
            ELSE USER_NAME(CASE sp.class
                                WHEN 3 THEN (SELECT TOP 1 sch2.principal_id
                                               FROM sys.schemas sch2 WITH (NOLOCK)
                                              WHERE sch2.schema_id = sp.major_id
                                )
                                WHEN 4 THEN (SELECT TOP 1 sp2.owning_principal_id
                                               FROM sys.database_principals sp2 WITH (NOLOCK)
                                              WHERE sp2.principal_id = sp.major_id
                                )
                                WHEN 5 THEN (SELECT TOP 1 sa2.principal_id
                                               FROM sys.assemblies sa2 WITH (NOLOCK)
                                              WHERE sa2.assembly_id = sp.major_id
                                )
                                WHEN 15 THEN (SELECT TOP 1 smt2.principal_id
                                                FROM sys.service_message_types smt2 WITH (NOLOCK)
                                               WHERE smt2.message_type_id = sp.major_id
                                )
                                WHEN 16 THEN (SELECT TOP 1 ssc2.principal_id
                                                FROM sys.service_contracts ssc2 WITH (NOLOCK)
                                               WHERE ssc2.service_contract_id = sp.major_id
                                )
                                WHEN 17 THEN (SELECT TOP 1 ss2.principal_id
                                                FROM sys.services ss2 WITH (NOLOCK)
                                               WHERE ss2.service_id = sp.major_id
                                )
                                WHEN 18 THEN (SELECT TOP 1 srs2.principal_id
                                                FROM sys.remote_service_bindings srs2 WITH (NOLOCK)
                                               WHERE srs2.remote_service_binding_id = sp.major_id
                                )
                                WHEN 19 THEN (SELECT TOP 1 sr2.principal_id
                                                FROM sys.routes sr2 WITH (NOLOCK)
                                               WHERE sr2.route_id = sp.major_id
                                )
                                WHEN 23 THEN (SELECT TOP 1 sft2.principal_id
                                                FROM sys.fulltext_catalogs sft2 WITH (NOLOCK)
                                               WHERE sft2.fulltext_catalog_id = sp.major_id
                                )
                                WHEN 24 THEN (SELECT TOP 1 ssk2.principal_id
                                                FROM sys.symmetric_keys ssk2 WITH (NOLOCK)
                                               WHERE ssk2.symmetric_key_id = sp.major_id
                                )
                                WHEN 26 THEN (SELECT TOP 1 sak2.principal_id
                                                FROM sys.asymmetric_keys sak2 WITH (NOLOCK)
                                               WHERE sak2.asymmetric_key_id = sp.major_id
                                )
                                WHEN 25 THEN (SELECT TOP 1 sc2.principal_id
                                                FROM sys.certificates sc2 WITH (NOLOCK)
                                               WHERE sc2.certificate_id = sp.major_id
                                )
                                ELSE NULL END
                 ) END AS ObjectOwner
     , sp.class
     , sp.permission_name
     , sp.state
     , CONVERT(CHAR(2), NULL) AS ObjectType
     , CONVERT(INT, NULL) AS columns
  FROM sys.database_permissions AS sp WITH (NOLOCK)
 INNER JOIN sys.database_principals su WITH (NOLOCK)
    ON su.principal_id = sp.grantee_principal_id
 WHERE major_id >= 0
   AND sp.class <> 1;
";
        }

        /// <summary>
        /// Returns standalone default objects, meaning type D with parent_object_id 0, together
        /// with their definition text, ordered by name. The inner join to sys.sql_modules drops any
        /// default that has no module row. Defaults bound as column constraints are left to the
        /// comment queries.
        /// </summary>
        public virtual string GetSqlDefaultScript()
        {
            return @"
SELECT ss.name AS DefaultOwner, o.name AS DefaultName, sm.definition AS Text, o.object_id AS id
FROM sys.objects o WITH (NOLOCK)
LEFT JOIN sys.schemas ss WITH (NOLOCK)  ON o.schema_id=ss.schema_id
INNER JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=o.object_id
WHERE o.type = 'D' AND o.parent_object_id = 0
ORDER BY o.name
";

        }
        /// <summary>
        /// Returns rule objects (type R) with their schema and definition text, ordered by name.
        /// The inner join keeps only rules that have a module row.
        /// </summary>
        public virtual string GetSqlRuleScript()
        {
            return @"
SELECT o.object_id AS ID, ss.name AS RuleOwner, o.name AS RuleName, sm.definition AS Text 
FROM sys.objects o WITH (NOLOCK)
LEFT JOIN sys.schemas ss WITH (NOLOCK) ON o.schema_id=ss.schema_id
INNER JOIN sys.sql_modules sm WITH (NOLOCK)  ON sm.object_id=o.object_id
WHERE o.type = 'R'
ORDER BY o.name
";
        }

        /// <summary>
        /// Returns database principals whose type letter appears in 'USGCK', with the login name
        /// from suser_sname and, where the sid matches, a certificate or asymmetric key name. The
        /// guest user is listed only when a permission row of type CO exists for it. Every other
        /// principal passes the name test, whether or not that join finds a row.
        /// </summary>
        public virtual string GetSqlUserScript()
        {
            return @"
SELECT dp.name AS name, 
dp.type AS type,
suser_sname(dp.sid) AS loginname,
cert.name AS CertName,
ak.name AS AsymKeyName,
dp.default_schema_name AS DefaultSchema
from sys.database_principals AS dp WITH (NOLOCK)
LEFT JOIN sys.sql_logins sl  WITH (NOLOCK) ON dp.sid=sl.sid
LEFT JOIN sys.database_permissions AS dbp  WITH (NOLOCK) ON dbp.grantee_principal_id = dp.principal_id and dbp.type = N'CO'
LEFT JOIN sys.certificates AS cert  WITH (NOLOCK) ON cert.sid = dp.sid
LEFT JOIN sys.asymmetric_keys AS ak  WITH (NOLOCK) ON ak.sid = dp.sid
WHERE CHARINDEX(dp.type,'USGCK')>0
AND (dp.name!='guest' OR dbp.type IS NOT NULL)
--AND dbp.state IN('G', 'W')
";
        }

        /// <summary>
        /// Returns database roles (type R) and application roles (type A). isapprole is 1 for the
        /// latter, and the owner name comes from USER_NAME of owning_principal_id.
        /// </summary>
        public virtual string GetSqlRoleScript()
        {
            return @"
SELECT dp.name AS name,
dp.default_schema_name AS defaultSchemaName,
CONVERT(bit, (CASE WHEN dp.type='A' THEN 1 ELSE 0 END)) AS isapprole,
USER_NAME(dp.owning_principal_id) AS owner
FROM sys.database_principals AS dp  WITH (NOLOCK)
WHERE dp.type in ('R','A')
";
        }

        /// <summary>
        /// Returns one row per role membership, pairing the member's name with the role's name. The
        /// inner joins drop memberships whose principals do not resolve.
        /// </summary>
        public virtual string GetSqlMemberScript()
        {
            return @"
SELECT p2.name AS UserName, p1.name AS GroupName
FROM sys.database_role_members AS rm  WITH (NOLOCK)
INNER JOIN sys.database_principals p1  WITH (NOLOCK) ON rm.role_principal_id=p1.principal_id
INNER JOIN sys.database_principals p2  WITH (NOLOCK) ON rm.member_principal_id=p2.principal_id
";
        }

        /// <summary>
        /// Returns every user-defined type with its base type, nullability, precision, scale and
        /// collation, plus any bound default or rule and their schemas. CLR types also get their
        /// assembly class and assembly name. Length is halved for nchar and nvarchar, as in the
        /// column query.
        /// </summary>
        public virtual string GetSqlUDTScript()
        {
            return @"
SELECT
t.name AS UDTName,
ts.name AS UDTSchema,
p.name AS UDTOwner,
t.is_nullable AS allownulls,
basetypes.name AS BaseType,
CASE WHEN t.max_length>=0 AND basetypes.name IN (N'nchar', N'nvarchar') THEN t.max_length/2 ELSE t.max_length END AS Length,
t.precision AS prec,
t.scale AS scale,
t.collation_name,
ds.name AS DefaultName,
dsc.name AS DefaultOwner,
rs.name AS RuleName,
rsc.name AS RuleOwner,
ay.assembly_class,
a.name AS assembly,
t.is_assembly_type
FROM sys.types t WITH (NOLOCK)
LEFT JOIN sys.schemas ts WITH (NOLOCK) ON t.schema_id=ts.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=t.principal_id
LEFT JOIN sys.types basetypes WITH (NOLOCK) ON t.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id
LEFT JOIN sys.objects ds WITH (NOLOCK) ON ds.object_id=t.default_object_id
LEFT JOIN sys.objects rs WITH (NOLOCK) ON rs.object_id=t.rule_object_id
LEFT JOIN sys.schemas dsc WITH (NOLOCK) ON dsc.schema_id=ds.schema_id
LEFT JOIN sys.schemas rsc WITH (NOLOCK) ON rsc.schema_id=rs.schema_id
LEFT JOIN sys.assembly_types ay WITH (NOLOCK) ON ay.user_type_id=t.user_type_id
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=ay.assembly_id

WHERE t.is_user_defined=1";
        }
        /// <summary>
        /// Returns each table type with its schema and the name of the object behind it.
        /// type_table_object_id is the id that GetSqlFieldScript reports as ParentObjectId for the
        /// TT columns of that type, which lets the two result sets be joined.
        /// </summary>
        public virtual string GetSqlTableUdtScript()
        {
            return @"
SELECT tt.name AS type_name,  
s.name AS type_schema,
so.name AS table_name,
tt.type_table_object_id AS type_table_object_id

FROM sys.table_types AS tt  WITH (NOLOCK)
LEFT JOIN sys.schemas AS s  WITH (NOLOCK) ON tt.schema_id = s.schema_id
LEFT JOIN sys.objects AS so  WITH (NOLOCK) ON tt.type_table_object_id = so.object_id
";
        }

        /// <summary>
        /// Returns non-shipped views with their schema, owner, modify date, module settings and any
        /// full-text index and catalog. AnsiNulls comes from OBJECTPROPERTY, with null turned into
        /// 0, and encrypted is 1 when no definition text is visible. Rows are ordered by view name.
        /// </summary>
        public virtual string GetSqlViewScript()
        {
            return @"
SELECT s.name AS ViewName, 
s.object_id as id,
sch.name AS ViewSchema,
p.name AS ViewOwner,
s.modify_date as LastModified,
ftc.name AS FullTextCatalogName,
CONVERT(bit, CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fti.change_tracking_state AS FullTextChangeTracking,
sm.uses_quoted_identifier AS QuotedIdentifier,
CAST(ISNULL(OBJECTPROPERTY(s.object_id,N'ExecIsAnsiNullsOn'),0) AS bit) AS AnsiNulls,
ISNULL(sm.is_schema_bound, 0) AS SchemaBound,
CONVERT(bit, CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END) AS encrypted
FROM sys.objects s WITH (NOLOCK) 
LEFT JOIN sys.schemas sch WITH (NOLOCK)  ON sch.schema_id=s.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=s.object_id
LEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id
WHERE s.type = 'V'
AND s.is_ms_shipped = 0
ORDER BY s.name
";
        }

        /// <summary>
        /// Returns the ids of non-shipped views in ascending order, the same set and order that
        /// GetSqlViewColumnScript covers when no since moment is given.
        /// </summary>
        public string GetSqlViewColumnParentObjectIdScript()
        {
            return @"
SELECT DISTINCT(o.object_id) AS id
FROM sys.objects o WITH (NOLOCK)
WHERE o.type = 'V'
AND o.is_ms_shipped = 0
ORDER BY o.object_id";
        }

        /// <summary>
        /// Returns the columns of non-shipped views with their full-text language and type column,
        /// ordered by view id and then column id. Each fragment is added with AppendLine, so the
        /// optional condition starts on its own line and joins the WHERE clause with AND.
        /// </summary>
        public virtual string GetSqlViewColumnScript(DateTime? since = null)
        {
            var returnValue = new StringBuilder();
            returnValue.AppendLine(@"
SELECT t.name AS ViewName, 
c.object_id AS ParentObjectId,
c.name AS ColumnName, sc.name AS ViewOwner,
c.column_id AS ColumnID, 
CONVERT(bit, CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fi.language_id AS FullTextLanguage,
fisc.name AS FullTextTypeColumn
FROM sys.objects t WITH (NOLOCK) 
INNER JOIN sys.columns c WITH (NOLOCK)  ON c.object_id=t.object_id
LEFT JOIN sys.schemas sc WITH (NOLOCK)  ON sc.schema_id=t.schema_id
LEFT JOIN sys.fulltext_index_columns fi WITH (NOLOCK) ON fi.object_id=c.object_id AND fi.column_id=c.column_id
LEFT JOIN sys.columns fisc WITH (NOLOCK) ON fi.type_column_id = fisc.column_id AND fisc.object_id=c.object_id
WHERE t.type = 'V'");
            // The condition tests the view's modify date, so one changed view returns all of its
            // columns. The date is written in the sortable "s" form, as in the other since
            // filters.
            if (since != null)
                returnValue.AppendLine(string.Format("AND (t.modify_date >= '{0}' OR t.modify_date IS NULL)", since.Value.ToString("s")));
            returnValue.AppendLine(@"AND t.is_ms_shipped = 0
ORDER BY c.object_id, c.column_id");
            return returnValue.ToString();
        }

        /// <summary>
        /// Returns the same non-shipped view columns as GetSqlViewColumnScript, with type, length,
        /// nullability, identity, precision, scale and collation added, and takes no since filter.
        /// The != -1 test gives the same halving as &gt;=0 elsewhere, because -1 is the only
        /// negative max_length. NotForReplication is read with ColumnProperty and not from
        /// sys.identity_columns.
        /// </summary>
        public virtual string GetSqlViewColumnScriptWithDetails()
        {
            return @"
SELECT o.name AS ViewName, 
o.object_id AS ParentObjectId,
c.name AS ColumnName, 
c.column_id AS ColumnID, 
sc.name AS ViewOwner,
types.name AS TypeName,
st.name AS TypeSchemaName,
basetypes.name AS BaseTypeName,
CASE WHEN c.max_length!=-1 AND basetypes.name IN (N'nchar', N'nvarchar') THEN c.max_length/2 ELSE c.max_length END AS Length,
c.is_identity AS [Identity],
c.is_computed AS IsComputed, 
CONVERT(bit, ColumnProperty(o.object_id, c.name, N'IsIdNotForRepl')) AS NotForReplication,
c.is_rowguidcol AS IsRowGuidCol,
c.is_nullable AS AllowNulls,
c.precision AS [Precision], 
c.scale AS Scale,
c.collation_name AS Collation,
CONVERT(bit, CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fi.language_id AS FullTextLanguage,
fisc.name AS FullTextTypeColumn
FROM sys.objects o WITH (NOLOCK) 
INNER JOIN sys.columns c WITH (NOLOCK) ON c.object_id=o.object_id 
LEFT JOIN sys.types types ON c.user_type_id=types.user_type_id
LEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id
LEFT JOIN sys.schemas sc WITH (NOLOCK)  ON sc.schema_id=o.schema_id
LEFT JOIN sys.fulltext_index_columns fi WITH (NOLOCK) ON fi.object_id=c.object_id AND fi.column_id=c.column_id
LEFT JOIN sys.columns fisc WITH (NOLOCK) ON fi.type_column_id = fisc.column_id AND fisc.object_id=c.object_id
LEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id
WHERE o.type = 'V' AND o.is_ms_shipped = 0
ORDER BY c.object_id, c.column_id";
        }


        /// <summary>
        /// Returns stored procedures of type P and PC with their module settings, modify date and
        /// EXECUTE AS data. Rows are ordered by object id, the same order as
        /// GetSqlProcedureObjectIdScript.
        /// </summary>
        public virtual string GetSqlProcedureScript(DateTime? since = null)
        {
            // The fixed text ends on the type filter. The optional date condition and then the
            // shipped and tools-support exclusion are each appended as further AND terms, so the
            // condition always sits between these two.
            var sql = new StringBuilder(@"
SELECT s.name AS ProcedureName, 
p.name AS ProcedureOwner,
ss.name AS SchemaName,
s.object_id AS id,
CONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,
CONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,
CONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,
s.type AS ProcedureType,
s.modify_date AS LastModified,
am.assembly_class,
am.assembly_method,
CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,
COALESCE(p2.name,p3.name) AS execute_as,
CONVERT(bit, COALESCE(
	CASE WHEN am.object_id IS NULL THEN NULL WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END,
	CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END)) AS execute_as_owner,
a.name AS assembly,
case when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted

FROM sys.objects s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id
LEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id
LEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id
WHERE s.type IN (N'P', N'PC')");
            // The condition uses the procedure's own modify date, in the sortable "s" form.
            if (since != null)
                sql.AppendLine(string.Format("AND (s.modify_date >= '{0}' OR s.modify_date IS NULL)", since.Value.ToString("s")));
            sql.AppendLine(@"AND 
(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1
            WHEN (SELECT major_id FROM sys.extended_properties WHERE 
                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND 
                  name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
            ELSE 0
END AS bit)=0)
ORDER BY s.object_id");
            return sql.ToString();
        }

        /// <summary>
        /// Reads the sysobjects compatibility view and returns the name, id and schema name of
        /// objects whose xtype is in the listed set. o.uid is matched against sys.schemas.schema_id
        /// to find the schema.
        /// </summary>
        public virtual string GetSqlIDScript()
        {
            return @"SELECT s.name as ownername, o.name, o.id FROM sysobjects o  WITH (NOLOCK)
LEFT JOIN sys.schemas AS s WITH (NOLOCK)  ON s.schema_id=o.uid
WHERE o.xtype IN ('FN', 'IF', 'P', 'S', 'TR', 'TF', 'U', 'V', 'D', 'SN', 'PC', 'FS', 'AF', 'FT', 'TA')
";
        }

        /// <summary>
        /// Returns remote service bindings with their remote service name, owner, remote user and
        /// anonymous flag. Both principal joins are LEFT, so a binding with an unresolved principal
        /// is still returned.
        /// </summary>
        public virtual string GetSqlRemoteServiceBindingScript()
        {
            return @"
SELECT r.name,
remote_service_name,
p.name AS owner,
p2.name AS remote_user,
is_anonymous_on 
FROM sys.remote_service_bindings r
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=r.principal_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=r.remote_principal_id
";
        }

        /// <summary>
        /// Returns every extended property, with its value both as a sql_variant and cast to
        /// varbinary(MAX), plus the variant's base type, precision, scale and length. Length is
        /// halved for nchar and nvarchar, as in the column query. sp.class is returned as type, and
        /// most name columns are filled only for matching classes: UserName for class 4, UDTName
        /// and UDTOwner for classes 6 and 8, YukonObjectName for the classes its CASE lists.
        /// FieldName takes the parameter name for class 2 and otherwise the column matched by
        /// minor_id. The name lookups are joined by major_id alone.
        /// </summary>
        public virtual string GetSqlExtendedPropertyScript()
        {
            return @"
SELECT sp.major_id AS id, 
so.name AS ObjectName, 
sys.schemas.name AS ObjectOwner,  
so.type AS ObjectType, 
sp.minor_id AS smallid,  
sp.name AS PropertyName, 
sp.value AS PropertyValue,
CAST(sp.value AS varbinary(MAX)) AS PropertyValueBinary,
sql_variant_property(sp.value,'BaseType') AS PropertyValueBaseType,
sql_variant_property(sp.value,'Precision') AS PropertyValuePrecision,
sql_variant_property(sp.value,'Scale') AS PropertyValueScale,
CASE WHEN sql_variant_property(sp.value,'BaseType') IN (N'nchar', N'nvarchar') THEN CAST(sql_variant_property(sp.value,'MaxLength') AS INT)/2 ELSE sql_variant_property(sp.value,'MaxLength') END AS PropertyValueMaxLength,
CASE sp.class WHEN 4 THEN USER_NAME(sp.major_id) END AS UserName,
CASE sp.class 
	WHEN 6 THEN (SELECT TOP 1 name FROM sys.types sst WITH (NOLOCK) WHERE sst.user_type_id=sp.major_id)
	WHEN 8 THEN (SELECT TOP 1 name FROM sys.types sst WITH (NOLOCK) WHERE sst.user_type_id=sp.major_id) 
END AS UDTName,
CASE sp.class 
	WHEN 6 THEN (SELECT TOP 1 sys.schemas.name FROM sys.schemas WITH (NOLOCK) INNER JOIN sys.types WITH (NOLOCK) ON sys.types.schema_id=sys.schemas.schema_id WHERE sys.types.user_type_id=sp.major_id)
	WHEN 8 THEN (SELECT TOP 1 sys.schemas.name FROM sys.schemas WITH (NOLOCK) INNER JOIN sys.types WITH (NOLOCK) ON sys.types.schema_id=sys.schemas.schema_id WHERE sys.types.user_type_id=sp.major_id) 
END AS UDTOwner,
CASE sp.class
    WHEN  3 THEN (SELECT TOP 1 ss2.name as a FROM sys.schemas ss2 WITH (NOLOCK) WHERE ss2.schema_id = sp.major_id)
    WHEN  5 THEN (SELECT TOP 1 sa2.name as a FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)
    WHEN 10 THEN (SELECT TOP 1 sxsc2.name as a FROM sys.xml_schema_collections sxsc2 WITH (NOLOCK) WHERE sxsc2.xml_collection_id = sp.major_id) COLLATE database_default
    WHEN 15 THEN (SELECT TOP 1 smt2.name FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id)
    WHEN 16 THEN (SELECT TOP 1 ssc2.name FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)
    WHEN 17 THEN (SELECT TOP 1 ss2.name FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)
    WHEN 18 THEN (SELECT TOP 1 srs2.name FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)
    WHEN 19 THEN (SELECT TOP 1 sr2.name FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)
    WHEN 20 THEN (SELECT TOP 1 sps2.name FROM sys.partition_schemes sps2 WITH (NOLOCK) WHERE sps2.data_space_id = sp.major_id)
    WHEN 21 THEN (SELECT TOP 1 spf2.name FROM sys.partition_functions spf2 WITH (NOLOCK) WHERE spf2.function_id = sp.major_id)
    ELSE CAST(NULL AS sysname)
END AS YukonObjectName,
CASE sp.class 
    WHEN 10 THEN SCHEMA_NAME(( SELECT TOP 1 sx2.schema_id FROM sys.xml_schema_collections sx2 WITH (NOLOCK) WHERE sx2.xml_collection_id = sp.major_id))
    WHEN 6 THEN SCHEMA_NAME((SELECT TOP 1 st2.schema_id FROM sys.types st2 WITH (NOLOCK) WHERE st2.user_type_id = sp.major_id))
    WHEN 8 THEN SCHEMA_NAME((SELECT TOP 1 st2.schema_id FROM sys.types st2 WITH (NOLOCK) WHERE st2.user_type_id = sp.major_id))
ELSE 
USER_NAME(CASE sp.class 
    WHEN 3 THEN (SELECT TOP 1 sch2.principal_id FROM sys.schemas sch2 WITH (NOLOCK) WHERE sch2.schema_id = sp.major_id)
    WHEN 4 THEN (SELECT TOP 1 sp2.owning_principal_id FROM sys.database_principals sp2 WITH (NOLOCK) WHERE sp2.principal_id = sp.major_id)
    WHEN 5 THEN (SELECT TOP 1 sa2.principal_id FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)
    WHEN 15 THEN (SELECT TOP 1 smt2.principal_id FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id)
    WHEN 16 THEN (SELECT TOP 1 ssc2.principal_id FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)
    WHEN 17 THEN (SELECT TOP 1 ss2.principal_id FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)
    WHEN 18 THEN (SELECT TOP 1 srs2.principal_id FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)
    WHEN 19 THEN (SELECT TOP 1 sr2.principal_id FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)
    WHEN 23 THEN (SELECT TOP 1 sft2.principal_id FROM sys.fulltext_catalogs sft2 WITH (NOLOCK) WHERE sft2.fulltext_catalog_id = sp.major_id)
    WHEN 24 THEN (SELECT TOP 1 ssk2.principal_id FROM sys.symmetric_keys ssk2 WITH (NOLOCK) WHERE ssk2.symmetric_key_id = sp.major_id)
    WHEN 26 THEN (SELECT TOP 1 sak2.principal_id FROM sys.asymmetric_keys sak2 WITH (NOLOCK) WHERE sak2.asymmetric_key_id = sp.major_id)
    WHEN 25 THEN (SELECT TOP 1 sc2.principal_id FROM sys.certificates sc2 WITH (NOLOCK) WHERE sc2.certificate_id = sp.major_id)
    ELSE CAST(NULL AS sysname)
END)
END AS YukonObjectOwner,
CASE sp.class
    WHEN 2 then spar.name
    ELSE sc.name
END AS FieldName,
si.name AS IndexName,
pso.name AS ParentName,
pu.name AS ParentOwner,
pso.type AS ParentType,
sp.class AS type,
ddlt.name AS DdlTriggerName,
en.name AS EventNotificiationName,
qensq.name AS ENQueueName,
qensqs.name AS ENQueueSchema

FROM sys.extended_properties AS sp WITH (NOLOCK) 
LEFT JOIN sys.objects  AS so WITH (NOLOCK) ON so.object_id=sp.major_id
LEFT JOIN sys.schemas  WITH (NOLOCK) ON sys.schemas.schema_id=so.schema_id
LEFT JOIN sys.columns AS sc WITH (NOLOCK) ON sc.object_id=sp.major_id AND sc.column_id=sp.minor_id
LEFT JOIN sys.parameters AS spar WITH (NOLOCK) ON spar.object_id=sp.major_id AND spar.parameter_id=sp.minor_id
LEFT JOIN sys.indexes si WITH (NOLOCK) ON si.object_id=sp.major_id AND si.index_id=sp.minor_id
LEFT JOIN sys.objects pso  WITH (NOLOCK) ON so.parent_object_id=pso.object_id
LEFT JOIN sys.schemas pu  WITH (NOLOCK) ON pso.schema_id=pu.schema_id
LEFT JOIN sys.triggers  AS ddlt WITH (NOLOCK) ON ddlt.object_id=sp.major_id
LEFT JOIN sys.event_notifications  AS en WITH (NOLOCK) ON en.object_id=sp.major_id
LEFT JOIN sys.service_queues  AS qensq WITH (NOLOCK) ON qensq.object_id=en.parent_id
LEFT JOIN sys.schemas AS qensqs WITH (NOLOCK) ON qensqs.schema_id=qensq.SCHEMA_ID
";
        }

        /// <summary>
        /// Returns one row holding the full-text enabled flag of the current database, selected
        /// through DB_ID().
        /// </summary>
        public virtual string GetSqlSettingScript()
        {
            return @"SELECT
d.is_fulltext_enabled AS FullTextEnabled
FROM sys.databases d
WHERE d.database_id = DB_ID()
";
        }

        /// <summary>
        /// Returns user tables with schema, owner, full-text catalog and change tracking, data
        /// space, text and filestream filegroups, and modify date. The condition ix.index_id&lt;2
        /// keeps only the heap row (0) or the clustered index row (1), so each table yields one
        /// row, and its data space is the one the table's data lives on. Shipped and tools-support
        /// tables are removed, and rows are ordered by schema name and then table name.
        /// </summary>
        public virtual string GetSqlTablesScript()
        {
            return @"
SELECT
o.name, 
os.name AS schemaname,
o.object_id AS id,
p.name AS owner,
ftc.name AS FullTextCatalogName,
CONVERT (bit, CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fti.change_tracking_state AS FullTextChangeTracking,
ds.name AS FileGroup,
dsx.name AS TextFileGroup,
fs.name AS FilestreamFileGroup,
ds.type AS dataspacetype,
o.modify_date AS LastModified

FROM
sys.tables o WITH (NOLOCK)
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=o.principal_id
LEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=o.object_id
LEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id
LEFT JOIN sys.indexes ix WITH (NOLOCK) ON ix.object_id=o.object_id
LEFT JOIN sys.data_spaces ds WITH (NOLOCK) ON ds.data_space_id=ix.data_space_id
LEFT JOIN sys.data_spaces dsx WITH (NOLOCK) ON dsx.data_space_id=o.lob_data_space_id
LEFT JOIN sys.data_spaces fs WITH (NOLOCK) ON fs.data_space_id=o.filestream_data_space_id

WHERE ix.index_id<2
AND (CAST(CASE WHEN o.is_ms_shipped = 1 THEN 1
WHEN (SELECT major_id FROM sys.extended_properties 
WHERE major_id = o.object_id AND minor_id = 0 AND class = 1 AND 
name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
ELSE 0 
END AS bit)=0)
ORDER BY os.name, o.name";
        }

        /// <summary>
        /// Returns the uses of types whose user_type_id is above 256. The first branch covers table
        /// and routine columns and sets IsTable when the owner is type U. The second branch covers
        /// procedure and function parameters, with IsTable fixed at 0. IsUDT is always 0.
        /// </summary>
        public virtual string GetSqlUdtDependencyScript()
        {
            return @"
SELECT 
st.name AS UDTName, syu.name AS UDTOwner, sc.name AS ColumnName, so.name AS ObjectName, syu2.name AS ObjectOwner,
CONVERT(bit, CASE WHEN so.type = 'U' THEN 1 ELSE 0 END) AS IsTable,
CONVERT(bit, CASE WHEN so.type = 'P' THEN 1 ELSE 0 END) AS IsProcedure,
CONVERT(bit, CASE WHEN so.type IN (N'IF', N'FN', N'TF') THEN 1 ELSE 0 END) AS IsFunction,
CONVERT(bit, 0) AS IsUDT

FROM sys.types AS st WITH (NOLOCK)
LEFT JOIN sys.schemas AS syu WITH (NOLOCK) ON syu.schema_id=st.schema_id
INNER JOIN sys.columns AS sc WITH (NOLOCK) ON sc.user_type_id=st.user_type_id
INNER JOIN sys.objects AS so WITH (NOLOCK) ON so.object_id=sc.object_id 
LEFT JOIN sys.schemas AS syu2 WITH (NOLOCK) ON so.schema_id=syu2.schema_id
WHERE st.user_type_id>256

UNION ALL
SELECT
st.name AS UDTName, syu.name AS UDTOwner, sp.name AS ColumnName, so.name AS ObjectName, syu2.name AS ObjectOwner,
CONVERT(bit, 0) AS IsTable,
CONVERT(bit, CASE WHEN so.type = 'P' THEN 1 ELSE 0 END) AS IsProcedure,
CONVERT(bit, CASE WHEN so.type IN (N'IF', N'FN', N'TF') THEN 1 ELSE 0 END) AS IsFunction,
CONVERT(bit, 0) AS IsUDT

FROM sys.types AS st WITH (NOLOCK)
LEFT JOIN sys.schemas AS syu WITH (NOLOCK) ON syu.schema_id=st.schema_id
INNER JOIN sys.parameters AS sp WITH (NOLOCK) ON sp.user_type_id=st.user_type_id
INNER JOIN sys.objects AS so WITH (NOLOCK) ON so.object_id=sp.object_id 
LEFT JOIN sys.schemas AS syu2 WITH (NOLOCK) ON so.schema_id=syu2.schema_id
WHERE st.user_type_id>256";
        }

        /// <summary>
        /// Returns full-text catalogs with owner, path, default flag, accent sensitivity and data
        /// space.
        /// </summary>
        public virtual string GetSqlCatalogScript()
        {
            return @"SELECT 
ftc.name,
p.name AS owner,
ftc.path,
ftc.is_default,
ftc.is_accent_sensitivity_on,
d.name AS dataspace
FROM sys.fulltext_catalogs AS ftc WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=ftc.principal_id
LEFT JOIN sys.data_spaces d  WITH (NOLOCK) ON d.data_space_id=ftc.data_space_id";
        }

        /// <summary>
        /// Returns null: this provider gives no stoplist query.
        /// </summary>
        public virtual string GetSqlStoplistScript()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no stopword query.
        /// </summary>
        public virtual string GetSqlStopwordScript()
        {
            return null;
        }

        /// <summary>
        /// Returns assemblies with owner, id, visibility, permission set and CLR name.
        /// </summary>
        public virtual string GetSqlAssembliesScript()
        {
            return @"SELECT s.name, p.name AS owner, s.assembly_id, s.is_visible, 
 s.permission_set, s.clr_name 
FROM sys.assemblies AS s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
";
        }

        /// <summary>
        /// Returns one row per reference from one assembly to another, as an id pair.
        /// </summary>
        public virtual string GetSqlAssemblyDependencies()
        {
            return @"SELECT assembly_id, referenced_assembly_id FROM sys.assembly_references  WITH (NOLOCK)";
        }

        /// <summary>
        /// Returns every schema with its id and the name of its owning principal.
        /// </summary>
        public virtual string GetSqlSchemasScript()
        {
            return @"SELECT s.schema_id, s.name, p.name as Owner FROM sys.schemas s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id";
        }

        /// <summary>
        /// Returns the files of assemblies whose id is above 65535, including their binary content.
        /// They are ordered by assembly id and file id so that the files of one assembly arrive
        /// together and in order.
        /// </summary>
        public virtual string GetSqlAssemblyFilesScript()
        {
            return @"SELECT assembly_id, name, file_id, content FROM sys.assembly_files  WITH (NOLOCK) WHERE assembly_id > 65535 ORDER BY assembly_id, file_id";
        }

        /// <summary>
        /// Returns synonyms that are not shipped, and resolves referencing to the id of the target
        /// object. The pattern '%].[[]%' finds the first "].[", a separator between bracketed name
        /// parts. If no second separator follows it, the name has one or two parts and is resolved
        /// in this database; a one-part name is first prefixed with the synonym's own bracketed
        /// schema. With three or more parts, the id is resolved only when the name begins with the
        /// current database's bracketed name, and is null otherwise.
        /// </summary>
        public virtual string GetSqlSynonymScript()
        {
             // Traces: "[dbo].[T]" has a first "].[" at position 5, the rest "T]" has no second
             // one, so the result is object_id('[dbo].[T]'). "[T]" has no separator and becomes
             // "[s].[T]", where s is the synonym's schema. "[D].[dbo].[T]" has a second separator,
             // so it resolves only when D is db_name().
             return @"
select s.name AS name, p.name AS owner, sc.name AS schemaname, s.object_id, base_object_name, 
case when patindex(N'%].[[]%',SUBSTRING(base_object_name, patindex(N'%].[[]%', base_object_name)+3, 128)) = 0 
then object_id(
        case when patindex(N'%].[[]%', base_object_name)= 0 
        then N'['+sc.name+N'].'+base_object_name 
        else base_object_name 
        end	)
else
    case when patindex(N'[[]'+db_name()+N'].%', base_object_name) = 0 
    then null
    else object_id(base_object_name)
    end
end as referencing
FROM sys.synonyms s WITH (NOLOCK) 
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.schemas sc WITH (NOLOCK) ON sc.schema_id=s.schema_id
WHERE
is_ms_shipped=0";
        }

        /// <summary>
        /// Returns XML schema collections other than the one named sys. Each row includes the full
        /// schema document, rebuilt with xml_schema_namespace from the collection's schema and
        /// name.
        /// </summary>
        public virtual string GetSqlXmlCollectionScript()
        {
                        return @"
SELECT 
xsc.xml_collection_id AS object_id,
xscs.name AS schemaname, 
xsc.name AS name,
xml_schema_namespace(xscs.name, xsc.name) AS document,
p.name AS owner
FROM sys.xml_schema_collections xsc  WITH (NOLOCK)
LEFT JOIN sys.schemas xscs WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=xsc.principal_id
WHERE xsc.name<>'sys'
";

        }

        /// <summary>
        /// Returns one row per procedure or function parameter that is typed by an XML schema
        /// collection, with the collection's and the object's ids, schemas and names. Rows are
        /// ordered by collection id so that the uses of one collection are adjacent.
        /// </summary>
        public virtual string GetSqlXmlCollectionDependenciesScript()
        {
            return @"
SELECT xsc.xml_collection_id AS xmlCollectionID,
SCHEMA_NAME(xsc.schema_id) AS xmlCollectionSchema,
xsc.name AS xmlCollectionName,
so.object_id AS objectID,
SCHEMA_NAME(so.schema_id) AS [objectSchema],
so.name AS objectName,
so.type AS objectType,
spx.parameter_id AS parameterID
FROM sys.parameter_xml_schema_collection_usages AS spx  WITH (NOLOCK)
INNER JOIN sys.objects AS so  WITH (NOLOCK) ON spx.object_id=so.object_id
INNER JOIN sys.xml_schema_collections AS xsc  WITH (NOLOCK) ON xsc.xml_collection_id=spx.xml_collection_id
ORDER BY xsc.xml_collection_id 
";
        }

        /// <summary>
        /// Returns Service Broker message types with owner, id, validation and, where one is set,
        /// the XML schema collection and its schema.
        /// </summary>
        public virtual string GetSqlMessageTypeScript()
        {
            return @"
SELECT s.name, 
p.name AS owner, 
message_type_id AS id, 
validation, 
x.name AS collectionname, 
xs.name as collectionschema 
FROM sys.service_message_types s
LEFT JOIN sys.xml_schema_collections x WITH (NOLOCK) ON x.xml_collection_id=s.xml_collection_id
LEFT JOIN sys.schemas xs WITH (NOLOCK) ON xs.schema_id=x.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id";
        }

        /// <summary>
        /// Returns Service Broker contracts with owner and id.
        /// </summary>
        public virtual string GetSqlContractScript()
        {
            return @"
SELECT c.name,
p.name AS owner,
c.service_contract_id AS id
FROM sys.service_contracts c WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id";
        }

        /// <summary>
        /// Returns one row per message type used in a contract, with flags for whether the
        /// initiator or the target sends it. Both sides are matched by name, not by id.
        /// </summary>
        public virtual string GetSqlContractMessageScript()
        {
            return @"
            SELECT sc.name AS contractname, sm.name AS messagename, is_sent_by_initiator, is_sent_by_target 
FROM sys.service_contract_message_usages mu WITH (NOLOCK)
INNER JOIN sys.service_contracts sc WITH (NOLOCK) ON mu.service_contract_id=sc.service_contract_id
INNER JOIN sys.service_message_types sm WITH (NOLOCK) ON mu.message_type_id=sm.message_type_id";
        }

        /// <summary>
        /// Returns Service Broker queues with activation settings, EXECUTE AS data and the
        /// filegroup of the queue's internal table. That filegroup is found through the internal
        /// table's heap or clustered index (index_id &lt; 2), and the inner joins drop any queue
        /// whose chain does not resolve. execute_as_owner is 1 when the principal id is -2, the
        /// value the catalog uses for EXECUTE AS OWNER.
        /// </summary>
        public virtual string GetSqlQueueScript()
        {
            return @"
SELECT q.name AS name, 
q.object_id,
qs.name AS schemaname,
p.name AS owner, 
max_readers, 
activation_procedure, 
p2.name AS execute_as, 
CONVERT(bit, CASE WHEN execute_as_principal_id = -2 THEN 1 ELSE 0 END) AS execute_as_owner,
is_activation_enabled, 
is_receive_enabled, 
is_enqueue_enabled, 
is_retention_enabled,
fg.name AS [FileGroup]
FROM sys.service_queues q WITH (NOLOCK)
LEFT JOIN sys.schemas qs WITH (NOLOCK) ON q.schema_id=qs.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) on p.principal_id=q.principal_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) on p2.principal_id=q.execute_as_principal_id
INNER JOIN sys.internal_tables AS it  WITH (NOLOCK) ON q.object_id = it.parent_object_id
INNER JOIN sys.indexes AS ind  WITH (NOLOCK) ON ind.object_id = it.object_id AND ind.index_id < 2
INNER JOIN sys.filegroups AS fg  WITH (NOLOCK) ON fg.data_space_id = ind.data_space_id
";
        }
        /// <summary>
        /// Returns certificates with owner, private-key encryption type, dialog activation flag,
        /// serial number, issuer, subject, validity dates and thumbprint.
        /// </summary>
        public virtual string GetSqlCertificateScript()
        {
            return @"
SELECT c.name AS name,
c.certificate_id AS id,
p.name AS owner,
c.pvt_key_encryption_type AS KeyEncryptionType,
CONVERT(bit, c.is_active_for_begin_dialog) AS IsActive4Dialog,
c.cert_serial_number AS SerialNumber, 
c.issuer_name AS Issuer,
c.subject AS Subject,
c.start_date AS startDate,
c.expiry_date AS expiryDate,
c.thumbprint AS thumbPrint
FROM sys.certificates c WITH (NOLOCK) 
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id
";
        }

        /// <summary>
        /// Returns symmetric keys with owner, create and modify dates, key GUID, key length and
        /// algorithm.
        /// </summary>
        public virtual string GetSqlSymmetricKeyScript()
        {
            return @"
SELECT c.name AS name,
c.symmetric_key_id as id,
p.name AS owner,
c.create_date AS CreateDate,
c.modify_date AS ModifyDate,
c.key_guid AS KeyGuid,
c.key_length as KeyLength,
c.key_algorithm as KeyAlgorithm
FROM sys.symmetric_keys c
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id
";
        }

        /// <summary>
        /// Returns asymmetric keys with owner, thumbprint, algorithm, private-key encryption type
        /// and key length.
        /// </summary>
        public virtual string GetSqlAsymmetricKeyScript()
        {
            return @"
SELECT c.name AS name,
c.asymmetric_key_id as id,
p.name AS owner,
c.thumbprint AS ThumbPrint,
c.algorithm AS EncryptionAlgorithm,
c.pvt_key_encryption_type as EncryptionType,
c.key_length AS KeyLength
FROM sys.asymmetric_keys c
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id
";
        }

        /// <summary>
        /// Returns Service Broker services with owner and the name and schema of the queue each one
        /// uses.
        /// </summary>
        public virtual string GetSqlServiceScript()
        {
            return @"

SELECT
s.service_id AS id, 
s.name AS name,
p.name AS owner,
sq.name AS queuename,
sqs.name AS queueschema
FROM
sys.services s WITH (NOLOCK)
LEFT JOIN sys.service_queues sq WITH (NOLOCK) ON s.service_queue_id=sq.object_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.schemas sqs WITH (NOLOCK) ON sqs.schema_id=sq.schema_id
";
        }

        /// <summary>
        /// Returns one row per contract bound to a service, paired by name.
        /// </summary>
        public virtual string GetSqlServiceContractScript()
        {
            return @"
SELECT 
sn.name AS service, 
cn.name AS contract

FROM sys.service_contract_usages s WITH (NOLOCK)
JOIN sys.services sn WITH (NOLOCK) ON sn.service_id=s.service_id
JOIN sys.service_contracts cn WITH (NOLOCK) ON cn.service_contract_id=s.service_contract_id
";
        }

        /// <summary>
        /// Returns Service Broker routes with remote service, broker instance, lifetime, address,
        /// mirror address and owner.
        /// </summary>
        public virtual string GetSqlRouteScript()
        {
            return @"
SELECT 
r.name,
route_id AS id,
remote_service_name,
broker_instance,
lifetime,
address,
mirror_address,
p.name AS owner
FROM sys.routes r WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=r.principal_id
";
        }

        /// <summary>
        /// Returns the parameters of procedures and functions, ordered by object id and then
        /// parameter id, so that the parameters of one routine arrive together and in order. A
        /// parameter whose system_type_id is 243 reports the literal 'tabletype' as BaseTypeName in
        /// place of a joined base type name. Length is halved for nchar and nvarchar when it is not
        /// negative, as in the column query.
        /// </summary>
        public virtual string GetSqlParameterScript()
        {
            return @"
SELECT t.name AS ObjectName, 
sc.name AS SchemaName, 
c.name AS ParameterName, 
c.parameter_id AS ParameterID, 
c.precision AS Precision,
types.name AS TypeName,
case when c.system_type_id = 243 then N'tabletype' else 
basetypes.name end  AS BaseTypeName,
st.name AS TypeSchemaName,
CASE WHEN c.max_length>=0 AND basetypes.name IN (N'nchar', N'nvarchar') THEN c.max_length/2 ELSE c.max_length END AS Length,
c.scale AS Scale,
c.is_xml_document AS XMLDocument,
xscs.name AS XMLCollection,
xsc.name AS XMLCollectionSchemaName,
is_output,
is_cursor_ref,
has_default_value,
default_value,
t.type AS ObjectType
FROM sys.parameters c INNER JOIN sys.objects t WITH (NOLOCK) ON c.object_id=t.object_id
LEFT JOIN sys.schemas sc WITH (NOLOCK) ON t.schema_id=sc.schema_id
LEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id
LEFT JOIN sys.types types WITH (NOLOCK) ON c.user_type_id=types.user_type_id
LEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id
LEFT JOIN sys.xml_schema_collections xscs WITH (NOLOCK) ON xscs.xml_collection_id=c.xml_collection_id
LEFT JOIN sys.schemas xsc WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id

WHERE t.type IN (N'FT', N'TF', N'FS', N'FN', N'AF', N'PC', N'P', N'IF')
ORDER BY c.object_id, c.parameter_id
";
        }

        /// <summary>
        /// Returns event notifications with service, broker instance, owner and creator sid. When
        /// parent_class is 5 the parent is looked up as an assembly, and when it is 1 as an object,
        /// so only one of those name pairs is filled. The sys.events join gives one row per event
        /// type, so rows are ordered by notification id and then event type.
        /// </summary>
        public virtual string GetSqlEventNotificationScript()
        {
            return @"
SELECT 
en.name,
en.object_id,
en.parent_class,
a.name AS assemblyname,
o.name AS objectname,
os.name AS objectschema,
o.type AS objecttype,
service_name,
broker_instance,
p.name AS owner,
en.creator_sid,
e.type

FROM 

sys.event_notifications en WITH (NOLOCK)
LEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=en.parent_id AND en.parent_class=5
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=en.parent_id AND en.parent_class=1
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=en.principal_id
LEFT JOIN sys.events e WITH (NOLOCK) ON e.object_id=en.object_id
ORDER BY en.object_id, e.type
";
        }

        /// <summary>
        /// Returns one row per partition scheme and destination data space, with the partition
        /// function's name. Ordering by scheme id and then destination_id lists each scheme's
        /// filegroups in partition order.
        /// </summary>
        public virtual string GetSqlPartitionSchemeScript()
        {
            return @"
SELECT
s.data_space_id,
s.name, 
f.name as [functionname], 
d.name as dataspace
FROM
sys.partition_schemes s WITH (NOLOCK)
LEFT JOIN sys.partition_functions f WITH (NOLOCK) on f.function_id=s.function_id
LEFT JOIN sys.destination_data_spaces dd WITH (NOLOCK) ON dd.partition_scheme_id=s.data_space_id
LEFT JOIN sys.data_spaces d ON d.data_space_id=dd.data_space_id

ORDER BY s.data_space_id,dd.destination_id";
        }

        /// <summary>
        /// Returns partition functions with their fanout and the boundary_value_on_right flag.
        /// </summary>
        public virtual string GetSqlPartitionFunctionScript()
        {
            return @"
SELECT
function_id, 
name, 
fanout, 
boundary_value_on_right 
FROM 
sys.partition_functions WITH (NOLOCK)
";
        }

        /// <summary>
        /// Returns the parameter types of each partition function, ordered by function and
        /// parameter id. The type is matched on the built-in system type only. Length is halved for
        /// nchar and nvarchar, with no test for negative values.
        /// </summary>
        public virtual string GetSqlPartitionParameterScript()
        {
            return @"
SELECT 
pf.name AS functionname, 
CASE WHEN types.name IN (N'nchar', N'nvarchar') THEN p.max_length/2 ELSE p.max_length END AS length,
p.precision,
p.scale,
p.collation_name,
p.parameter_id,
types.name AS typename

FROM sys.partition_parameters p WITH (NOLOCK)

LEFT JOIN sys.partition_functions pf WITH (NOLOCK) ON pf.function_id=p.function_id
LEFT JOIN sys.types types WITH (NOLOCK) ON p.system_type_id=types.system_type_id AND types.system_type_id=types.user_type_id

ORDER BY pf.function_id, parameter_id
";
        }

        /// <summary>
        /// Returns partition boundary values, both as stored and cast to varbinary(max), together
        /// with boundary_id and the function's name. Rows are ordered by function id and then
        /// parameter id.
        /// </summary>
        public virtual string GetSqlPartitionRangeValueScript()
        {
            return @"
SELECT 
pf.name AS functionname,
pr.value,
CAST(pr.value AS varbinary(max)) AS binaryvalue,
boundary_id

FROM sys.partition_range_values pr WITH (NOLOCK)

LEFT JOIN sys.partition_functions pf WITH (NOLOCK) ON pf.function_id=pr.function_id

ORDER BY pr.function_id, pr.parameter_id
";
        }

        /// <summary>
        /// Returns the object ids for the three branches of GetSqlCommentScript, without its since
        /// conditions. These are modules of the listed types, column-bound defaults and
        /// database-level triggers; then all default constraints; then numbered procedures. UNION
        /// ALL keeps any id that several branches yield, and the whole result is sorted by id.
        /// </summary>
        public virtual string GetSqlCommentObjectIdScript()
        {
            return @"
SELECT sm.object_id AS id

FROM sys.sql_modules sm WITH (NOLOCK)
LEFT JOIN sys.objects so WITH (NOLOCK) ON so.object_id = sm.object_id
WHERE so.type in ('P', 'V', 'TR', 'TA', 'IF', 'FN', 'TF', 'FS', 'FT')
OR (so.type = 'D' AND so.parent_object_id != 0)
OR sm.object_id IN (SELECT object_id FROM sys.triggers WITH (NOLOCK) WHERE parent_class=0)

UNION ALL
SELECT d.object_id AS id
FROM sys.default_constraints d WITH (NOLOCK)

UNION ALL
SELECT
p.object_id AS id
FROM sys.numbered_procedures p WITH (NOLOCK)
LEFT JOIN sys.sql_modules m WITH (NOLOCK) ON p.object_id = m.object_id
ORDER BY id";
        }

        /// <summary>
        /// Returns module text in three UNION ALL branches that share one column layout. Modules
        /// get colid 1, and number is 1 for procedures and replication procedures and 0 otherwise.
        /// Default constraints get their parent column id as colid and number 0, and are never
        /// marked encrypted. Numbered procedures take number from procedure_number. Encrypted is 1
        /// whenever the definition is null, and ctext is always NULL.
        /// </summary>
        public virtual string GetSqlCommentScript(DateTime? since = null)
        {
            var commentScript = new StringBuilder();
            // The three alternatives of the first WHERE are enclosed in one pair of parentheses.
            // This lets an appended AND restrict all of them; without the parentheses, AND would
            // bind only to the last OR term.
            commentScript.AppendLine(@"
SELECT sm.object_id AS id,
definition AS text,
1 AS colid, 
(CASE WHEN OBJECTPROPERTY(so.object_id, N'IsReplProc')<>0 OR so.type = 'P' THEN 1 ELSE 0 END) AS number, 
CAST(CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END AS bit)  AS Encrypted, -- https://msdn.microsoft.com/en-us/library/ms175081.aspx 
CONVERT(bit, CASE WHEN so.type = 'D' AND so.parent_object_id != 0 THEN 1 ELSE 0 END) AS IsDefault,
ISNULL(sm.uses_quoted_identifier, 0) AS QuotedIdentifier,
NULL AS ctext
FROM sys.sql_modules sm WITH (NOLOCK)
LEFT JOIN sys.objects so WITH (NOLOCK) ON so.object_id = sm.object_id
WHERE (so.type in ('P', 'V', 'TR', 'TA', 'IF', 'FN', 'TF', 'FS', 'FT')
OR (so.type = 'D' AND so.parent_object_id != 0)
OR sm.object_id IN (SELECT object_id FROM sys.triggers WITH (NOLOCK) WHERE parent_class=0))");
            // The date condition filters only module rows, using the modify date of the owning
            // object in the sortable "s" form.
            if (since != null)
                commentScript.AppendLine(string.Format("AND (so.modify_date >= '{0}' OR so.modify_date IS NULL)", since.Value.ToString("s")));
            commentScript.AppendLine(@"UNION ALL
SELECT d.object_id AS id,
d.definition AS text,
parent_column_id AS colid,
0 AS number, 
CAST(0 AS BIT) AS Encrypted, -- Not encryptable https://msdn.microsoft.com/en-us/library/ms173758.aspx
CAST(1 AS BIT) AS IsDefault,
CAST(0 AS BIT) AS QuotedIdentifier,
NULL AS ctext
FROM sys.default_constraints d WITH (NOLOCK)");
            // The default constraint branch has no WHERE of its own, so the condition starts one
            // here and uses the constraint's modify date. Numbered procedures are not filtered by
            // since.
            if (since != null)
                commentScript.AppendLine(string.Format("WHERE (d.modify_date >= '{0}' OR d.modify_date IS NULL)", since.Value.ToString("s")));
            // The final ORDER BY sorts the whole union by id, colid and number, so the rows for
            // one object arrive together.
            commentScript.AppendLine(@"UNION ALL
SELECT
p.object_id AS id,
p.definition AS text, 
CAST(1 as int) AS colid, 
procedure_number AS number, 
CAST(CASE WHEN p.definition IS NULL THEN 1 ELSE 0 END AS bit) AS Encrypted, -- https://msdn.microsoft.com/en-us/library/ms179865.aspx
CAST(0 as bit) AS IsDefault,
m.uses_quoted_identifier AS QuotedIdentifier,
NULL AS ctext
FROM sys.numbered_procedures p WITH (NOLOCK)
LEFT JOIN sys.sql_modules m WITH (NOLOCK) ON p.object_id = m.object_id

ORDER BY id, colid, number");
            return commentScript.ToString();
        }

        /// <summary>
        /// Returns module text for views, DML triggers, column-bound defaults and database-level
        /// triggers, and then all default constraints. It takes no since filter. Encrypted and
        /// number are constant 0 in both branches, and the result is ordered by id, colid and
        /// number like GetSqlCommentScript.
        /// </summary>
        public virtual string GetSqlCommentScriptForDataCompare()
        {
            return @"SELECT sm.object_id AS id,
definition AS text,
1 AS colid, 
0 AS number,
CONVERT(bit, 0) AS Encrypted,
CONVERT(bit, CASE WHEN type = 'D' AND parent_object_id != 0 THEN 1 ELSE 0 END) AS IsDefault,
sm.uses_quoted_identifier AS QuotedIdentifier,
NULL AS ctext

FROM sys.sql_modules sm WITH (NOLOCK)
LEFT JOIN sys.objects so WITH (NOLOCK) ON so.object_id = sm.object_id
WHERE type IN ('V', 'TA', 'TR')
OR (type = 'D' AND parent_object_id != 0)
OR sm.object_id IN (SELECT object_id FROM sys.triggers WITH (NOLOCK) WHERE parent_class=0)
UNION ALL
SELECT
object_id AS id, definition AS text, parent_column_id AS colid, 0 AS number, 
CAST(0 AS BIT) AS Encrypted,
CAST(1 AS BIT) AS IsDefault,
CAST(0 AS BIT) AS QuotedIdentifier,
NULL AS ctext
FROM sys.default_constraints  WITH (NOLOCK) 

ORDER BY id, colid, number";
        }


        /// <summary>
        /// Returns null: this provider gives no dependency query.
        /// </summary>
        public virtual string GetSqlDependenciesScript()
        {
            return null;
        }

        /// <summary>
        /// Returns the collation of the current database as one value named Collation.
        /// </summary>
        public virtual string GetSqlCaseCheckScript()
        {
            return "SELECT DATABASEPROPERTYEX(db_name(), 'Collation') AS [Collation]";
        }

        /// <summary>
        /// Runs nine separate SELECT COUNT(*) statements in one batch, so it returns nine result
        /// sets, each holding a single count. They come in the listed order: permissions, check
        /// constraints, objects, columns, types, indexes, modules, foreign keys and principals.
        /// </summary>
        public virtual string GetSqlCountScript()
        {
            return @"   
SELECT COUNT(*) from sys.database_permissions  WITH (NOLOCK)
SELECT COUNT(*) from sys.check_constraints WITH (NOLOCK)
SELECT COUNT(*) from sys.objects  WITH (NOLOCK)
SELECT COUNT(*) from sys.columns  WITH (NOLOCK)
SELECT COUNT(*) from sys.types  WITH (NOLOCK)
SELECT COUNT(*) from sys.indexes  WITH (NOLOCK)
SELECT COUNT(*) from sys.sql_modules  WITH (NOLOCK)
SELECT COUNT(*) from sys.foreign_keys WITH (NOLOCK)
SELECT COUNT(*) from sys.database_principals WITH (NOLOCK)
";
        }

        /// <summary>
        /// Returns null: this provider gives no sequence query.
        /// </summary>
        public virtual string GetSqlSequenceScript()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no FileTable system object query.
        /// </summary>
        public virtual string GetSqlFileTableSystemDefinedObjectsScript()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no search property list query.
        /// </summary>
        public virtual string GetSqlSearchPropertyListScript()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no selective XML index path query.
        /// </summary>
        public virtual string GetSqlSelectiveXmlIndexPaths()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no selective XML index namespace query.
        /// </summary>
        public virtual string GetSqlSelectiveXmlIndexNamespaces()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no security policy query.
        /// </summary>
        public virtual string GetSqlSecurityPoliciesScript()
        {
            return null;
        }

        /// <summary>
        /// Returns null: this provider gives no feature usage query.
        /// </summary>
        public virtual string GetSqlFeatureUsageScript()
        {
            return null;
        }

        /// <summary>
        /// Returns the ids of P and PC procedures that pass the same shipped and tools-support
        /// filter as GetSqlProcedureScript, without its since condition. They come in ascending
        /// order, the same order as that query's rows.
        /// </summary>
        public string GetSqlProcedureObjectIdScript()
        {
            return @"
SELECT s.object_id AS id
FROM sys.objects s WITH (NOLOCK)
WHERE s.type IN (N'P', N'PC') AND 
(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1
            WHEN (SELECT major_id FROM sys.extended_properties WHERE 
                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND 
                  name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
            ELSE 0
END AS bit)=0)
ORDER BY s.object_id";
        }
    }
}
