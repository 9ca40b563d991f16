/*
 * Supplies the catalog query text used to read tables, columns, feature usage counts and functions
 * from a database. It overrides the inherited provider so the results also carry graph node and
 * edge flags, a column's graph type and its hidden flag. Each method returns a self-contained
 * SELECT string, and the column query alone takes an input: an optional timestamp that narrows it
 * to recently modified objects. The column aliases form the row shape callers read, so renaming
 * one changes the fields they see.
 */
using System;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// Inherits every query not overridden here from DMVQueryTextProvider2016; the four overrides
    /// replace whole statements rather than extending the base text.
    /// </summary>
    class DMVQueryTextProvider2017 : DMVQueryTextProvider2016
    {
        /// <summary>
        /// The WHERE clause picks a single index row per table for the FileGroup column: index_id
        /// below 2 for disk-based tables and index_id 2 for memory-optimized ones. It also drops
        /// system-shipped objects and any object carrying the microsoft_database_tools_support
        /// extended property at minor_id 0, which removes tooling tables from the list.
        /// </summary>
        public override string GetSqlTablesScript()
        {
            // Produces one row per table partition. The partitions join keeps index_id 0 or 1, the
            // heap or clustered index, so a table with four partitions yields four rows, kept
            // adjacent by the final ORDER BY on schema, table and partition_number. The history
            // table is self-joined through history_table_id to report a temporal table's history
            // name and schema. Full-text, filegroup and change-tracking columns come from left
            // joins, so they are NULL when a table lacks that feature.
            return @"SELECT
o.name,
os.name AS schemaname,
o.object_id AS id,
o.lock_escalation,
p.name AS owner,
ftc.name AS FullTextCatalogName,
CONVERT (bit, CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fti.change_tracking_state AS FullTextChangeTracking,
fti.stoplist_id AS FullTextStoplistId,
fts.name AS FullTextStoplistName,
dsfti.name AS FullTextFileGroup,
ds.name AS FileGroup,
dsx.name AS TextFileGroup,
fs.name AS FilestreamFileGroup,
ds.type AS dataspacetype,
ps.data_compression AS data_compression,
ps.partition_number AS data_compression_partition_number,
CONVERT(bit, CASE WHEN ct.is_track_columns_updated_on IS NULL THEN 0 ELSE 1 END) AS TableChangeTrackingEnabled,
ct.is_track_columns_updated_on AS TableChangeTrackingTracksColumns,
o.is_filetable AS IsFiletable,
ft.directory_name AS DirectoryName,
ft.filename_collation_name AS FilenameCollationName,
o.is_memory_optimized AS MemoryOptimized,
o.durability AS Durability,
o.modify_date AS LastModified,
o.is_remote_data_archive_enabled AS IsRemoteDataArchiveEnabled,
rt.is_migration_paused AS IsRemoteDataArchivePaused,
o.temporal_type AS TemporalType,
os2.name AS HistoryTableOwner,
o2.name AS HistoryTableName,
o.history_retention_period AS HistoryRetentionPeriod,
o.history_retention_period_unit_desc AS HistoryRetentionPeriodUnit,
o.is_node AS IsNode,
o.is_edge AS IsEdge
FROM
sys.tables o WITH (NOLOCK)
LEFT JOIN sys.tables o2 with (NOLOCK) ON o2.object_id=o.history_table_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.schemas os2 WITH (NOLOCK) ON os2.schema_id=o2.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=o.principal_id
LEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=o.object_id
LEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id
LEFT JOIN sys.fulltext_stoplists fts WITH (NOLOCK) ON fts.stoplist_id=fti.stoplist_id
LEFT JOIN sys.indexes ix WITH (NOLOCK) ON ix.object_id=o.object_id
LEFT JOIN sys.data_spaces ds WITH (NOLOCK) ON ds.data_space_id=ix.data_space_id
LEFT JOIN sys.data_spaces dsx WITH (NOLOCK) ON dsx.data_space_id=o.lob_data_space_id
LEFT JOIN sys.data_spaces fs WITH (NOLOCK) ON fs.data_space_id=o.filestream_data_space_id
LEFT JOIN sys.data_spaces dsfti WITH (NOLOCK) ON dsfti.data_space_id=fti.data_space_id
LEFT JOIN sys.partitions ps WITH (NOLOCK) ON ps.object_id=o.object_id AND ps.index_id <=1
LEFT JOIN sys.change_tracking_tables ct WITH (NOLOCK) ON ct.object_id = o.object_id
LEFT JOIN sys.filetables ft WITH (NOLOCK) ON ft.object_id = o.object_id
LEFT JOIN sys.remote_data_archive_tables rt WITH (NOLOCK) ON rt.object_id = o.object_id

WHERE ((o.is_memory_optimized = 0 AND ix.index_id<2) OR (o.is_memory_optimized = 1 AND ix.index_id = 2))
AND (CAST(CASE WHEN o.is_ms_shipped = 1 THEN 1
WHEN (SELECT major_id FROM sys.extended_properties
WHERE major_id = o.object_id AND minor_id = 0 AND class = 1 AND
name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
ELSE 0
END AS bit)=0)
ORDER BY os.name, o.name, ps.partition_number";
        }

        /// <summary>
        /// When since is given, the result is limited to columns of objects modified at or after
        /// that moment, and objects with a NULL modify_date are still included. When since is null,
        /// every user table, table-valued function, inline function and table type in the type list
        /// is read.
        /// </summary>
        public override string GetSqlFieldScript(DateTime? since = null)
        {
            // Length is reported in characters for nchar and nvarchar by halving the byte count
            // stored in max_length: an nvarchar(50) column stores 100 and reports 50, while a max
            // column stores -1, fails the >= 0 test and stays -1. Identity seed and current values
            // are cast to DECIMAL(38) and default to 0 for non-identity columns, so readers get a
            // number rather than NULL.
            StringBuilder sql = new StringBuilder(@"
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
mc.masking_function AS MaskingFunction,
CONVERT(bit, ISNULL(cc.is_persisted, 0)) AS [IsPersisted],
CONVERT(bit, c.is_filestream) AS [Filestream],
CONVERT(bit, c.is_sparse) AS [Sparse],
CONVERT(bit, c.is_column_set) AS [ColumnSet],
c.generated_always_type AS GeneratedAlwaysType,
c.graph_type AS GraphType,
CONVERT(bit, c.is_hidden) AS IsHidden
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
LEFT JOIN sys.masked_columns mc WITH (NOLOCK) ON mc.object_id=c.object_id AND mc.column_id=c.column_id
WHERE t.type IN ('U', 'FT', 'TF', 'IF', 'TT')");
            if (since.HasValue)
            {
                // The s format gives an ISO 8601 sortable value without a time zone, which SQL
                // Server reads the same under any language setting. The DateTime is written as its
                // wall-clock text, with no conversion based on its kind. AppendLine ends the
                // clause with a newline, so the next AND starts on its own line.
                sql.AppendLine(string.Format("AND(t.modify_date >= '{0}' OR t.modify_date IS NULL)", since.Value.ToString(@"s")));
            }
            // The schema filter and ORDER BY are appended last so they follow the optional date
            // filter; ordering by object_id and column_id keeps each table's columns together in
            // declared order.
            sql.Append(@"AND sc.name IS NOT NULL
ORDER BY c.object_id, c.column_id");
            return sql.ToString();
        }

        /// <summary>
        /// Returns a single row of counts, one per feature, each from its own scalar subquery, so a
        /// database that never uses a feature reports 0 instead of dropping the row. graph_tables
        /// counts tables that are either nodes or edges, while node_tables and edge_tables count
        /// each kind separately.
        /// </summary>
        public override string GetSqlFeatureUsageScript()
        {
            return @"
SELECT
  (SELECT COUNT(*) FROM sys.remote_data_archive_tables) AS remote_data_archive_tables
, (SELECT COUNT(*) FROM sys.remote_data_archive_tables WHERE filter_predicate IS NOT NULL) AS filtered_remote_data_archive_tables
, (SELECT COUNT(*) FROM sys.tables WHERE is_memory_optimized = '1') AS memory_optimized_tables
, (SELECT COUNT(*) FROM sys.tables WHERE temporal_type = '2') AS temporal_tables
, (SELECT COUNT(*) FROM sys.column_master_keys) AS column_master_keys
, (SELECT COUNT(*) FROM sys.column_encryption_keys) AS column_encryption_keys
, (SELECT COUNT(*) FROM sys.objects AS so LEFT JOIN sys.sql_modules AS sm ON so.object_id = sm.object_id
    WHERE type='FN' AND uses_native_compilation=1) AS natively_compiled_udfs
, (SELECT COUNT(*) FROM sys.columns WHERE encryption_type IS NOT NULL) AS always_encrypted_columns
, (SELECT COUNT(*) FROM sys.tables WHERE is_node !=0 OR is_edge != 0) AS graph_tables
, (SELECT COUNT(*) FROM sys.tables WHERE is_node != 0) AS node_tables
, (SELECT COUNT(*) FROM sys.tables WHERE is_edge != 0) AS edge_tables
";
        }

        /// <summary>
        /// Lists T-SQL and CLR scalar, table-valued and aggregate functions, skipping
        /// system-shipped and tools-support objects in the same way as the table query. Module
        /// settings are wrapped in ISNULL with 0 so functions without a sql_modules row still
        /// report bits. null_on_null_input and execute_as prefer the assembly module values and
        /// fall back to the SQL module ones. execute_as_owner treats a principal id of -2 as
        /// EXECUTE AS OWNER, and encrypted is set whenever no definition text is returned.
        /// </summary>
        public override string GetSqlFunctionScript()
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
CONVERT(bit, ISNULL(sm.uses_native_compilation,0)) AS IsNativelyCompiled,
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
    }
}
