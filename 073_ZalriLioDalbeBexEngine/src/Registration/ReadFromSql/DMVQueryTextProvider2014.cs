/*
 * Builds the T-SQL text that reads SQL Server catalog metadata for indexes, tables, statistics,
 * table types, procedures and one feature count, overriding the scripts of its base provider. The
 * index and procedure scripts take an optional timestamp: when it is given, an extra AND clause is
 * spliced in before the ORDER BY or the closing exclusion clause, so only objects modified at or
 * after it come back. The index and table scripts first stage rows in session temp tables, then
 * join partition rows onto them in a final SELECT. The caller runs each returned string and reads
 * the result columns by their aliases.
 */
using System;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// Only the six scripts below are replaced; any other member of the base provider is inherited
    /// as it stands.
    /// </summary>
    internal class DMVQueryTextProvider2014 : DMVQueryTextProvider2012SP1
    {
        /// <summary>
        /// Returns one batch of several statements whose last SELECT yields one row per index
        /// column per partition, ordered by parent object, secondary XML type, index id, key
        /// ordinal and partition number; indexes with no column or partition rows still appear,
        /// with NULLs, because every join is a LEFT JOIN.
        /// </summary>
        public override string GetSqlIndexScript(DateTime? since = null)
        {
            // The leading drop lets the batch run again on the same connection without a name
            // clash on the temp table. In the derived table, NoRecompute and IsIncremental for
            // index types 3 and 4 come from the stats of a child object (parent_object_id equal to
            // the index's object) with the same name; other types take them from sys.stats matched
            // by name. The WHERE text deliberately ends without ORDER BY so the optional date
            // clause can be appended before it.
            var sb = new StringBuilder(@"
if object_id('tempdb..#RG_TMP_indexes') is not null drop table #RG_TMP_indexes
SELECT 
CONVERT(bit, CASE i.type WHEN 1 THEN 1 WHEN 5 THEN 1 ELSE 0 END) AS [Clustered],
CONVERT(bit, CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,
CONVERT(bit, CASE i.type WHEN 5 THEN 1 WHEN 6 THEN 1 ELSE 0 END) AS Columnstore,
CONVERT(bit, CASE i.type WHEN 7 THEN 1 ELSE 0 END) AS Hash,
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
CASE WHEN i.type IN (3, 4) THEN i.no_recompute ELSE s.no_recompute END AS NoRecompute,
CASE WHEN i.type IN (3, 4) THEN i.is_incremental ELSE s.is_incremental END AS IsIncremental,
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
i.filter_definition,
si.spatial_index_type,
si.tessellation_scheme,
sit.bounding_box_xmin,
sit.bounding_box_ymin,
sit.bounding_box_xmax,
sit.bounding_box_ymax,
sit.level_1_grid,
sit.level_2_grid,
sit.level_3_grid,
sit.level_4_grid,
sit.cells_per_object,
CONVERT(bit, CASE kc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,
kc.object_id AS ObjectID,
i.object_id AS ParentObjectId,
fi.property_list_id,
x.xml_index_type,
sxip.name AS primary_index_path_name,
hi.bucket_count AS BucketCount

INTO #RG_TMP_indexes

FROM (SELECT * ,
    (SELECT nrp.no_recompute from sys.objects nro 
        JOIN sys.stats nrp ON nro.object_id = nrp.object_id 
        WHERE nro.parent_object_id = i.object_id AND nrp.name = i.NAME AND i.type IN (3, 4) ) AS no_recompute,
    (SELECT nrp.is_incremental from sys.objects nro 
			JOIN sys.stats nrp ON nro.object_id = nrp.object_id 
			WHERE nro.parent_object_id = i.object_id AND nrp.name = i.NAME AND i.type IN (3, 4) ) AS is_incremental 
    FROM sys.indexes i WITH (NOLOCK))i 
LEFT JOIN sys.key_constraints kc WITH (NOLOCK) ON kc.parent_object_id = i.object_id AND kc.unique_index_id = i.index_id
LEFT JOIN sys.data_spaces fg WITH (NOLOCK) ON fg.data_space_id=i.data_space_id
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.index_id=i.index_id
LEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id
LEFT JOIN sys.stats s WITH (NOLOCK) on s.object_id=i.object_id AND s.name=i.name
LEFT JOIN sys.xml_indexes x WITH (NOLOCK) on i.object_id=x.object_id AND i.index_id=x.index_id
LEFT JOIN sys.xml_indexes xi WITH (NOLOCK) on i.object_id=xi.object_id AND x.using_xml_index_id = xi.index_id
LEFT JOIN sys.spatial_indexes AS si WITH (NOLOCK) ON i.object_id=si.object_id AND i.index_id=si.index_id
LEFT JOIN sys.spatial_index_tessellations AS sit WITH (NOLOCK) ON i.object_id = sit.object_id AND i.index_id = sit.index_id
LEFT JOIN sys.fulltext_indexes fi WITH (NOLOCK) on fi.object_id = i.object_id AND fi.unique_index_id = i.index_id
LEFT JOIN sys.hash_indexes hi WITH (NOLOCK) on hi.object_id = i.object_id AND hi.index_id = i.index_id
LEFT JOIN sys.selective_xml_index_paths sxip WITH (NOLOCK) on sxip.object_id = x.object_id AND sxip.path_id = x.path_id AND sxip.index_id = x.using_xml_index_id

WHERE 
o.type IN ('U', 'V', 'TF', 'TT')
AND i.is_hypothetical = 0
");
            // With no timestamp, no date filter is added and indexes on every matching table,
            // view, table-valued function and table type are read.
            if (since != null)
            {
                // The "s" format gives a sortable pattern with no fractional seconds or offset, so
                // sub-second parts of the timestamp are dropped before the comparison; the OR
                // keeps rows whose modify_date is NULL.
                sb.AppendLine(string.Format("AND (o.modify_date >= '{0}' OR o.modify_date IS NULL)", since.Value.ToString("s")));
            }

            // Partition rows are copied to a second temp table and LEFT JOINed on object and index
            // id, so each index column row is repeated once per partition and carries that
            // partition's compression setting. The final ORDER BY repeats the staged order and
            // adds the partition number.
            sb.Append(@"ORDER BY ParentObjectId, SecondaryXmlType, indexid, key_ordinal;
if object_id('tempdb..#partitions_indexes') is not null drop table #partitions_indexes
select object_id, index_id, data_compression, partition_number
into #partitions_indexes
FROM sys.partitions;

SELECT 
[Clustered],
[Xml],
[Columnstore],
[Hash],
[Unique],
[Included],
UniqueConstraint,
[Primary],
IgnoreDupKey,
IsPadIndex,
IsTable,
IsView,
[FullTextKey],
[FileGroup],
ParentName,
SchemaName,
IndexName,
[FillFactor],
ColumnName,
Descending,
[Statistics],
[NoRecompute],
IsIncremental,
data_space_id,
dataspacetype,
indexid,
[UsingIndex],
[UsingIndexName],
[SecondaryXmlType],
key_ordinal,
partition_ordinal,
allow_row_locks,
allow_page_locks,
is_disabled,
filter_definition,
spatial_index_type,
tessellation_scheme,
bounding_box_xmin,
bounding_box_ymin,
bounding_box_xmax,
bounding_box_ymax,
level_1_grid,
level_2_grid,
level_3_grid,
level_4_grid,
cells_per_object,
ps.data_compression,
ps.partition_number AS data_compression_partition_number,
is_system_named,
ObjectID,
ParentObjectId,
property_list_id,
xml_index_type,
primary_index_path_name,
BucketCount

FROM #RG_TMP_indexes

LEFT JOIN #partitions_indexes ps WITH (NOLOCK) ON ps.object_id=ParentObjectId AND ps.index_id = indexid
ORDER BY ParentObjectId, [SecondaryXmlType], indexid, key_ordinal, data_compression_partition_number;
");

            return sb.ToString();
        }
        /// <summary>
        /// Stages one row per user table, then repeats it once per heap or clustered partition
        /// (index_id &lt;= 1) in the final SELECT, ordered by schema, name and partition number.
        /// </summary>
        public override string GetSqlTablesScript()
        {
            var sb = new StringBuilder();

            // The index filter picks the row that supplies FileGroup and dataspacetype: index_id 0
            // or 1 for disk-based tables and index_id 2 for memory-optimized ones. The CAST
            // expression drops system-shipped tables and tables carrying the
            // microsoft_database_tools_support extended property. FullTextIndexed is 1 only when a
            // full-text catalog name was joined.
            sb.Append(@"
if object_id('tempdb..#RG_TMP_tables') is not null drop table #RG_TMP_tables
SELECT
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
CONVERT(bit, CASE WHEN ct.is_track_columns_updated_on IS NULL THEN 0 ELSE 1 END) AS TableChangeTrackingEnabled,
ct.is_track_columns_updated_on AS TableChangeTrackingTracksColumns,
o.is_filetable AS IsFiletable,
ft.directory_name AS DirectoryName,
ft.filename_collation_name AS FilenameCollationName,
o.is_memory_optimized AS MemoryOptimized,
o.durability AS Durability,
o.modify_date AS LastModified

INTO #RG_TMP_tables

FROM
sys.tables o WITH (NOLOCK)
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=o.principal_id
LEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=o.object_id
LEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id
LEFT JOIN sys.fulltext_stoplists fts WITH (NOLOCK) ON fts.stoplist_id=fti.stoplist_id
LEFT JOIN sys.indexes ix WITH (NOLOCK) ON ix.object_id=o.object_id
LEFT JOIN sys.data_spaces ds WITH (NOLOCK) ON ds.data_space_id=ix.data_space_id
LEFT JOIN sys.data_spaces dsx WITH (NOLOCK) ON dsx.data_space_id=o.lob_data_space_id
LEFT JOIN sys.data_spaces fs WITH (NOLOCK) ON fs.data_space_id=o.filestream_data_space_id
LEFT JOIN sys.data_spaces dsfti WITH (NOLOCK) ON dsfti.data_space_id=fti.data_space_id
LEFT JOIN sys.change_tracking_tables ct WITH (NOLOCK) ON ct.object_id = o.object_id

LEFT JOIN sys.filetables ft WITH (NOLOCK) ON ft.object_id = o.object_id

WHERE ((o.is_memory_optimized = 0 AND ix.index_id<2) OR (o.is_memory_optimized = 1 AND ix.index_id = 2))
AND (CAST(CASE WHEN o.is_ms_shipped = 1 THEN 1
WHEN (SELECT major_id FROM sys.extended_properties 
WHERE major_id = o.object_id AND minor_id = 0 AND class = 1 AND 
name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
ELSE 0 
END AS bit)=0)

SELECT
name,
schemaname,
id,
lock_escalation,
owner,
FullTextCatalogName,
FullTextIndexed,
FullTextChangeTracking,
FullTextStoplistId,
FullTextStoplistName,
FullTextFileGroup,
FileGroup,
TextFileGroup,
FilestreamFileGroup,
dataspacetype,
ps.data_compression AS data_compression,
ps.partition_number AS data_compression_partition_number,
TableChangeTrackingEnabled,
TableChangeTrackingTracksColumns,
IsFiletable,
DirectoryName,
FilenameCollationName,
MemoryOptimized,
Durability,
LastModified

FROM #RG_TMP_tables t

LEFT JOIN sys.partitions ps WITH (NOLOCK) ON ps.object_id=t.id AND ps.index_id <=1 
ORDER BY schemaname, name, ps.partition_number;
");

            return sb.ToString();
        }
        /// <summary>
        /// Returns a single row holding the number of memory-optimized tables; the '1' string is
        /// implicitly converted to compare with the bit column.
        /// </summary>
        public override string GetSqlFeatureUsageScript()
        {
            return @"SELECT 
(SELECT COUNT(*) FROM sys.tables WHERE is_memory_optimized = '1') AS memory_optimized_tables
";
        }
        /// <summary>
        /// Reads only user-created statistics, one row per statistics column, under the same
        /// aliases as the index script's leading columns. Index-only attributes are filled with
        /// constants, such as FillFactor 0 and FileGroup N'PRIMARY', and Statistics is always 1.
        /// Unlike the index script, it uses no temp table and no date filter, and it omits type
        /// 'TT'.
        /// </summary>
        public override string GetSqlStatisticsScript()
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
is_incremental AS IsIncremental,
1 as data_space_id,
N'PRIMARY' AS dataspacetype,
i.stats_id AS indexid,
null AS [UsingIndex],
null AS [UsingIndexName],
null AS [SecondaryXmlType],
i.filter_definition            
FROM sys.stats i WITH (NOLOCK)
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id
LEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id
LEFT JOIN sys.stats_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.stats_id=i.stats_id
LEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id
WHERE o.type IN ('U', 'V', 'TF') AND
(i.user_created=1)
ORDER BY i.object_id, i.name";
        }
        /// <summary>
        /// One row per table type; the LEFT JOINs leave the schema or table name NULL when no match
        /// is found.
        /// </summary>
        public override string GetSqlTableUdtScript()
        {
            return @"
SELECT tt.name AS type_name,
s.name AS type_schema,
so.name AS table_name,
tt.type_table_object_id AS type_table_object_id,
tt.is_memory_optimized AS MemoryOptimized

FROM sys.table_types AS tt  WITH (NOLOCK)
LEFT JOIN sys.schemas AS s  WITH (NOLOCK) ON tt.schema_id = s.schema_id
LEFT JOIN sys.objects AS so  WITH (NOLOCK) ON tt.type_table_object_id = so.object_id
";
        }
        /// <summary>
        /// Returns one row per T-SQL (P) or CLR (PC) procedure, merging sys.sql_modules and
        /// sys.assembly_modules columns, ordered by object id.
        /// </summary>
        public override string GetSqlProcedureScript(DateTime? since = null)
        {
            // null_on_null_input prefers the assembly module's value and falls back to the SQL
            // module's. execute_as takes the assembly module's principal name, else the SQL
            // module's. For execute_as_owner, a CLR row yields 1 only when its principal id is -2,
            // and otherwise the SQL module's id decides; with neither, the value is 0. encrypted
            // is 1 whenever sm.definition is NULL, which the LEFT JOIN also yields when no
            // sys.sql_modules row matches.
            var sb = new StringBuilder(@"
SELECT s.name AS ProcedureName, 
p.name AS ProcedureOwner,
ss.name AS SchemaName,
s.object_id AS id,
CONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,
CONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,
CONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,
CONVERT(bit, ISNULL(sm.uses_native_compilation,0)) AS NativelyCompiled,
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
            // The date clause follows the type filter directly; the closing parenthesis separates
            // the tokens, so T-SQL parses it without whitespace.
            if (since != null)
            {
                // The timestamp is formatted with "s" as in the index script, and procedures with
                // a NULL modify_date are kept.
                sb.AppendLine(string.Format("AND (s.modify_date >= '{0}' OR s.modify_date IS NULL)", since.Value.ToString("s")));
            }
            // Appended in both cases, this drops system-shipped procedures and those tagged with
            // the microsoft_database_tools_support extended property, as in the table script.
            sb.AppendLine(@"AND 
(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1
            WHEN (SELECT major_id FROM sys.extended_properties WHERE 
                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND 
                  name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
            ELSE 0
END AS bit)=0)
ORDER BY s.object_id");
            return sb.ToString();
        }
    }
}
