/*
 * Builds the T-SQL text that reads schema metadata from SQL Server catalog views, replacing the
 * query text inherited from DMVQueryTextProvider2008R2. Nothing here opens a connection or runs a
 * query: each method only returns a string for its caller to execute. The index and table queries
 * are multi-statement batches. Each first fills a session temp table and then joins it to
 * partition rows, so their result set comes from the last SELECT in the batch. Only the index
 * query takes input, an optional cutoff that narrows rows to objects modified since then; the
 * other methods return fixed text.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// Its methods are overrides, so a caller holding this object through the base type gets these
    /// queries instead of the inherited ones.
    /// </summary>
    internal class DMVQueryTextProvider2012 : DMVQueryTextProvider2008R2
    {
        /// <summary>
        /// Returns one row per index column per partition for indexes on objects of type U, V, TF
        /// and TT, skipping hypothetical indexes. An index with no sys.index_columns rows keeps a
        /// single row with null column fields. Rows are sorted by parent object, secondary XML
        /// type, index id, key ordinal and partition number, so a reader can walk each index's
        /// columns and partitions in sequence.
        /// </summary>
        public override string GetSqlIndexScript(DateTime? since = default(DateTime?))
        {
            // The batch begins by dropping #RG_TMP_indexes if the session still has one, since
            // SELECT INTO fails on an existing table. Flags come from i.type: 1 or 5 sets
            // Clustered, 3 sets Xml, and 5 or 6 sets Columnstore, so type 5 sets both. For types 3
            // and 4, NoRecompute comes from the derived table's subquery, a stats row named like
            // the index on an object whose parent is the indexed object; other types read
            // sys.stats on the object itself. Statistics and IsIncremental are constant zeros, and
            // xml_index_type is 1 only when using_xml_index_id is set.
            var qry = new System.Text.StringBuilder(@"
if object_id('tempdb..#RG_TMP_indexes') is not null drop table #RG_TMP_indexes
SELECT 
CONVERT(bit, CASE i.type WHEN 1 THEN 1 WHEN 5 THEN 1 ELSE 0 END) AS [Clustered],
CONVERT(bit, CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,
CONVERT(bit, CASE i.type WHEN 5 THEN 1 WHEN 6 THEN 1 ELSE 0 END) AS Columnstore,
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
(CASE WHEN x.using_xml_index_id IS NOT NULL THEN 1 ELSE 0 END) AS xml_index_type

INTO #RG_TMP_indexes

FROM (SELECT * ,(SELECT nrp.no_recompute from sys.objects nro 
JOIN sys.stats nrp ON nro.object_id = nrp.object_id 
WHERE nro.parent_object_id = i.object_id AND nrp.name = i.NAME 
AND i.type IN (3, 4)) AS no_recompute 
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

WHERE 
o.type IN ('U', 'V', 'TF', 'TT')
AND i.is_hypothetical = 0
");

            // The filter is appended straight after the WHERE clause of the first literal, which
            // ends in a newline, and before the ORDER BY that the next Append adds. Placed any
            // later, it would land in another statement of the batch.
            if (since != null)
            {
                // The "s" format writes the value as sortable yyyy-MM-ddTHH:mm:ss text in single
                // quotes, with no time-zone conversion, so the caller's DateTime is compared as
                // given with the server's modify_date. Rows whose modify_date is null are kept
                // alongside those at or after the cutoff.
                qry.AppendLine($"AND (o.modify_date >= '{since.Value.ToString("s")}' OR o.modify_date IS NULL)");
            }

            // After the ORDER BY ends the temp-table fill, the batch copies sys.partitions into
            // #partitions_indexes, again dropping any earlier copy first. It then left-joins that
            // copy on object and index id. An index spread over three partitions therefore returns
            // three rows per column, each with its own data_compression and partition number. An
            // index with no partition row keeps one row with nulls in those two columns.
            qry.Append(@"ORDER BY ParentObjectId, SecondaryXmlType, indexid, key_ordinal;
if object_id('tempdb..#partitions_indexes') is not null drop table #partitions_indexes
select object_id, index_id, data_compression, partition_number
into #partitions_indexes
FROM sys.partitions;

SELECT 
[Clustered],
[Xml],
[Columnstore],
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
0 AS IsIncremental,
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
xml_index_type

FROM #RG_TMP_indexes

LEFT JOIN #partitions_indexes ps WITH (NOLOCK) ON ps.object_id=ParentObjectId AND ps.index_id = indexid
ORDER BY ParentObjectId, [SecondaryXmlType], indexid, key_ordinal, data_compression_partition_number;
");
            return qry.ToString();
        }

        /// <summary>
        /// Returns one row per user table per partition of its heap or clustered index. Each row
        /// carries the schema, owner, full-text catalog, stoplist and change tracking, the data,
        /// LOB, FILESTREAM and full-text filegroups, table change-tracking settings, FileTable
        /// directory and collation, and modify date. Rows are sorted by schema, table name and
        /// partition number.
        /// </summary>
        public override string GetSqlTablesScript()
        {
            var qry = new System.Text.StringBuilder();
            // The condition ix.index_id<2 keeps only the heap (0) or clustered (1) row of
            // sys.indexes, so each table gives one temp-table row and FileGroup is the data space
            // of that row. Because the condition sits in WHERE, only tables matched to such a row
            // remain. Tables flagged is_ms_shipped are excluded, as are tables carrying the
            // object-level extended property microsoft_database_tools_support (class 1, minor_id
            // 0). The final SELECT joins sys.partitions with index_id <= 1, so a table on four
            // partitions returns four rows that differ only in data_compression and partition
            // number.
            qry.Append(@"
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

WHERE ix.index_id<2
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
LastModified

FROM #RG_TMP_tables t

LEFT JOIN sys.partitions ps WITH (NOLOCK) ON ps.object_id=t.id AND ps.index_id <=1 
ORDER BY schemaname, name, ps.partition_number;
");
            return qry.ToString();
        }


        /// <summary>
        /// Returns permission rows from four UNION ALL branches sharing one column layout. The
        /// first takes object-level grants (class 1, minor_id 0) of type IN, DL or EX, or of any
        /// type that CHARINDEX finds in the long literal at a 1-based position not divisible by 4.
        /// A type absent from the literal gives 0, and 0 % 4 is 0, so it fails. The last branch
        /// covers every class other than 1, taking name and owner from the catalog view the CASE
        /// pairs with each class number. Unlisted classes get an empty name, and ObjectType and
        /// columns are NULL.
        /// </summary>
        public override string GetSqlPermissionScript()
        {
            // The two middle branches cover column-level rows and number them by group. The second
            // keeps rows of the listed types whose object-level parent grant (same grantee,
            // grantor and permission) is not 'R', and takes the parent's state. Its ROW_NUMBER
            // over all rows, minus ROW_NUMBER within the group, plus 1, gives each group one
            // shared value: groups of 2 and 3 rows give 1,2,3,4,5 minus 1,2,1,2,3 plus 1, which is
            // 1,1,3,3,3. The third branch, for minor_id not 0 and state not 'R', reverses the
            // subtraction and subtracts 1, giving -1,-1,-3,-3,-3.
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
            WHEN 31 THEN (SELECT TOP 1 sc2.name
                            FROM sys.registered_search_property_lists sc2 WITH (NOLOCK)
                           WHERE sc2.property_list_id = sp.major_id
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
                                WHEN 31 THEN (SELECT TOP 1 sc2.principal_id
                                                FROM sys.registered_search_property_lists sc2 WITH (NOLOCK)
                                               WHERE sc2.property_list_id = sp.major_id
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
        /// Returns one row per sequence with its owner, schema, start, increment, minimum and
        /// maximum, cycling and caching settings, data type, precision, scale, current value and
        /// exhaustion flag. The query has no ORDER BY, so callers get the rows in whatever order
        /// the server returns them.
        /// </summary>
        public override string GetSqlSequenceScript()
        {
            // The join on user_type_id gives the sequence's declared type name, and sst joins on
            // that type's schema_id to give TypeSchemaName. Every join is a LEFT JOIN, so a
            // sequence still appears when its type, owner or schema row is missing, with nulls in
            // those columns.
            return @" SELECT 
s.object_id as SysobjectID,
s.name as SequenceName,
p.name as SequenceOwner,
ss.name as SchemaName,

s.start_value as Start,
s.increment as Increment,
s.minimum_value as MinValue,
s.maximum_value as MaxValue,

s.is_cycling as IsCycling,
s.is_cached as IsCached,
s.cache_size as CacheSize,

t.name as TypeName,
sst.name as TypeSchemaName,
s.precision as Precision,
s.scale as Scale,
s.current_value as CurrentValue,
s.is_exhausted as IsExhausted

FROM sys.sequences s
LEFT JOIN sys.types t               WITH (NOLOCK) ON t.user_type_id = s.user_type_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id = s.principal_id
LEFT JOIN sys.schemas ss            WITH (NOLOCK) ON ss.schema_id = s.schema_id
LEFT JOIN sys.schemas sst           WITH (NOLOCK) ON sst.schema_id = t.schema_id
";
        }

        /// <summary>
        /// Returns pairs that map each system-defined object of a FileTable to the FileTable that
        /// owns it, as ObjectID and FiletableObjectID. No ordering is active in the query.
        /// </summary>
        public override string GetSqlFileTableSystemDefinedObjectsScript()
        {
            return @"SELECT
object_id AS ObjectID,
parent_object_id AS FiletableObjectID

FROM [sys].[filetable_system_defined_objects]
--ORDER BY FiletableObjectID -- This ordering seems to get applied anyway
";
        }

        /// <summary>
        /// Returns one row per property in each registered search property list, along with the
        /// list's id, name and owner. Because the properties are left-joined, a list with no
        /// properties still yields one row whose property columns are null.
        /// </summary>
        public override string GetSqlSearchPropertyListScript()
        {
            return @"SELECT 
pl.property_list_id AS PropertyListID,
pl.name AS PropertyListName,
po.name AS PropertyListOwner,

p.property_id AS PropertyInternalID,
p.property_int_id AS PropertyIDInSet,
p.property_name AS PropertyName, 
p.property_set_guid AS PropertySetGuid,
p.property_description AS PropertyDescription

FROM sys.registered_search_property_lists pl
LEFT JOIN sys.registered_search_properties p ON pl.property_list_id = p.property_list_id
LEFT JOIN sys.database_principals po ON pl.principal_id = po.principal_id
";
        }

        /// <summary>
        /// Returns one row per destination data space of each non-system partition scheme, together
        /// with the scheme's partition function name. Ordering by data_space_id and then
        /// destination_id keeps each scheme's rows together and in destination order, so a reader
        /// can take its filegroups in sequence. A scheme with no destination rows still gives one
        /// row, with a null dataspace.
        /// </summary>
        public override string GetSqlPartitionSchemeScript()
        {
            return @"
SELECT
s.data_space_id,
s.name, 
f.name as [functionname], 
d.name as dataspace,
s.is_system
FROM
sys.partition_schemes s WITH (NOLOCK)
LEFT JOIN sys.partition_functions f WITH (NOLOCK) on f.function_id=s.function_id
LEFT JOIN sys.destination_data_spaces dd WITH (NOLOCK) ON dd.partition_scheme_id=s.data_space_id
LEFT JOIN sys.data_spaces d ON d.data_space_id=dd.data_space_id
WHERE s.is_system = 0
ORDER BY s.data_space_id,dd.destination_id";
        }

        /// <summary>
        /// Returns the non-system partition functions with id, name, fanout and
        /// boundary_value_on_right. No boundary values come with these rows, and the query sets no
        /// ordering.
        /// </summary>
        public override string GetSqlPartitionFunctionScript()
        {
            return @"
SELECT
function_id, 
name, 
fanout, 
boundary_value_on_right,
is_system
FROM 
sys.partition_functions WITH (NOLOCK)
WHERE is_system = 0
";
        }
    }
}
