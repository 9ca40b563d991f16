/*
 * Builds the text of read-only T-SQL queries over SQL Server catalog views (sys.columns,
 * sys.indexes, sys.stats, sys.extended_properties and others), one method per kind of schema
 * object, each returning the whole query as a string. Callers run the text and read results by the
 * column aliases it declares, so aliases and their order are the contract with the reading code.
 * Only the column and index queries take an optional since time, which adds a filter on the parent
 * object's modify_date. The index and table queries create and reuse session temp tables across
 * several statements, so each returned string has to be run whole, as one batch on one connection.
 */
using System;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// Overrides the query texts of the 2005 provider with versions that also select columns such
    /// as filestream, sparse, column set, spatial and filtered-index details, stoplists and change
    /// tracking.
    /// </summary>
    internal class DMVQueryTextProvider2008 : DMVQueryTextProvider2005
    {
        /// <summary>
        /// Returns one row per column of tables and table-like objects, ordered by object id then
        /// column id so the reader can group consecutive rows into one object.
        /// </summary>
        public override string GetSqlFieldScript(DateTime? since = null)
        {
            // Every join except the one to sys.objects is a LEFT JOIN, so a column with no
            // identity, default, rule, full-text or XML collection data still yields a row, with
            // NULL or the ISNULL fallback of 0 in those fields. Length halves max_length for nchar
            // and nvarchar because that value counts bytes: nvarchar(50) has max_length 100 and
            // reports 50, while nvarchar(max) has max_length -1, fails the >=0 test and stays -1.
            var builder = new StringBuilder(@"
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
CONVERT(bit, ISNULL(cc.is_persisted, 0)) AS [IsPersisted],
CONVERT(bit, c.is_filestream) AS [Filestream],
CONVERT(bit, c.is_sparse) AS [Sparse],
CONVERT(bit, c.is_column_set) AS [ColumnSet]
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
            // The base text ends right after the type list with no trailing space or newline, so
            // each appended fragment starts with AND and follows the closing parenthesis directly;
            // when since is null the text reads "...'TT')AND sc.name IS NOT NULL".
            if (since != null)
            {
                // The "s" format gives the sortable pattern yyyy-MM-ddTHH:mm:ss with no time zone,
                // and objects whose modify_date is NULL are kept whatever the cutoff. AppendLine
                // ends this fragment with a newline before the next AND.
                builder.AppendLine(string.Format("AND(t.modify_date >= '{0}' OR t.modify_date IS NULL)", since.Value.ToString("s")));
            }
            // Rows whose object has no matching schema are dropped here, and the ORDER BY must
            // stay last because the optional filter is inserted before it.
            builder.Append(@"AND sc.name IS NOT NULL
ORDER BY c.object_id, c.column_id");
            return builder.ToString();
        }

        /// <summary>
        /// Lists each object id that owns at least one non-hypothetical index, using the same
        /// object type list as the index query, so these ids match the ParentObjectId values that
        /// query returns.
        /// </summary>
        public override string GetSqlIndexParentObjectIdScript()
        {
            // DISTINCT collapses the many index rows per object into one id each, and the sort is
            // ascending by object id.
            return @"
SELECT DISTINCT(i.object_id) AS id
FROM sys.indexes i WITH (NOLOCK)
LEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id = i.object_id
WHERE o.type IN ('U', 'V', 'TF', 'TT') AND i.is_hypothetical = 0
ORDER BY i.object_id
";
        }

        /// <summary>
        /// Returns one row per index column, further multiplied by each partition of that index,
        /// for tables, views and the other listed object types; the optional since keeps only
        /// parents modified at or after it.
        /// </summary>
        public override string GetSqlIndexScript(DateTime? since = null)
        {
            // Drops #RG_TMP_indexes first so the batch can run again on the same session. The
            // flags are derived from the index type: types 1 and 5 set Clustered, 3 sets Xml, and
            // 5 and 6 set Columnstore. The derived table adds a no_recompute value for types 3 and
            // 4, read from sys.stats of a child object of the indexed table whose stats name
            // equals the index name; NoRecompute uses that value for those types and the stats row
            // of the index itself for the others. LEFT JOINs keep an index even when it has no
            // columns, key constraint, XML, spatial or full-text data.
            var builder = new StringBuilder(@"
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
            // The base text ends with a newline, so this AND clause is on its own line and still
            // falls inside the WHERE of the first SELECT, before its ORDER BY.
            if (since != null)
            {
                // Same cutoff rule as the column query: sortable "s" format, and NULL modify_date
                // always passes.
                builder.AppendLine(string.Format("AND (o.modify_date >= '{0}' OR o.modify_date IS NULL)", since.Value.ToString("s")));
            }
            // After the first SELECT fills #RG_TMP_indexes, a copy of sys.partitions is put into
            // #partitions_indexes, and the final SELECT joins it on object and index id. An index
            // with 2 key columns on a table with 3 partitions therefore gives 6 rows, and the last
            // ORDER BY key, the partition number, keeps each column's partition rows together.
            // Column names in this SELECT must match the aliases chosen in the first one.
            builder.Append(@"ORDER BY ParentObjectId, SecondaryXmlType, indexid, key_ordinal;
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
xml_index_type

FROM #RG_TMP_indexes

LEFT JOIN #partitions_indexes ps WITH (NOLOCK) ON ps.object_id=ParentObjectId AND ps.index_id = indexid
ORDER BY ParentObjectId, [SecondaryXmlType], indexid, key_ordinal, data_compression_partition_number;");
            // Only this final SELECT returns rows to the caller; the earlier statements exist only
            // to fill the temp tables.
            return builder.ToString();
        }
        /// <summary>
        /// Returns user-created statistics in the same row shape as the index query, so the reader
        /// can treat them as index-like entries marked by Statistics = 1.
        /// </summary>
        public override string GetSqlStatisticsScript()
        {
            // Fields that statistics do not have are filled with constants: bits of 0, FillFactor
            // 0, file group and data space type 'PRIMARY', and data_space_id 1. Only
            // i.user_created = 1 rows are kept, with one row per statistics column through
            // sys.stats_columns, ordered by object id then statistics name. This shape lacks
            // several of the index query's later columns, such as Columnstore, key_ordinal and
            // partition data.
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
null AS [SecondaryXmlType],
i.filter_definition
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
        /// Returns one row per user view (type 'V', not shipped with the server), sorted by view
        /// name, with its owner, full-text settings and module options.
        /// </summary>
        public override string GetSqlViewScript()
        {
            // encrypted is set when sys.sql_modules gives a NULL definition, and AnsiNulls falls
            // back to 0 when OBJECTPROPERTY returns NULL. SchemaBound also falls back to 0 for
            // views without a sql_modules row.
            return @"
SELECT s.name AS ViewName, 
s.object_id as id,
sch.name AS ViewSchema,
p.name AS ViewOwner,
ftc.name AS FullTextCatalogName,
s.modify_date as LastModified,
CONVERT(bit, CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,
fti.change_tracking_state AS FullTextChangeTracking,
fti.stoplist_id AS FullTextStoplistId,
fts.name AS FullTextStoplistName,
dsfti.name AS FullTextFileGroup,
sm.uses_quoted_identifier AS QuotedIdentifier,
CAST(ISNULL(OBJECTPROPERTY(s.object_id,N'ExecIsAnsiNullsOn'),0) AS bit) AS AnsiNulls,
ISNULL(sm.is_schema_bound, 0) AS SchemaBound,
CONVERT(bit, CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END) AS encrypted
FROM sys.objects s WITH (NOLOCK) 
LEFT JOIN sys.schemas sch WITH (NOLOCK)  ON sch.schema_id=s.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
LEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=s.object_id
LEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id
LEFT JOIN sys.fulltext_stoplists fts WITH (NOLOCK) ON fts.stoplist_id=fti.stoplist_id
LEFT JOIN sys.data_spaces dsfti WITH (NOLOCK) ON dsfti.data_space_id=fti.data_space_id
LEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id
WHERE s.type = 'V'
AND s.is_ms_shipped = 0
ORDER BY s.name
";
        }

        /// <summary>
        /// Returns every extended property in the database with its value in several forms and the
        /// names needed to locate its target, chosen by the property's class number.
        /// </summary>
        public override string GetSqlExtendedPropertyScript()
        {
            // PropertyValueMaxLength halves the byte length for nchar and nvarchar, so an nvarchar
            // value of 10 characters, with a MaxLength of 20, reports 10. UserName is filled only
            // for class 4, and UDTName and UDTOwner only for classes 6 and 8, from sys.types.
            // YukonObjectName looks up the name in the catalog view matching each listed class and
            // is NULL for any other class; the class 10 branch is given the database default
            // collation. YukonObjectOwner uses SCHEMA_NAME for classes 10, 6 and 8 and USER_NAME
            // of the owning principal for the other listed classes. FieldName takes a parameter
            // name for class 2, a table-type column for class 8, and otherwise the column joined
            // on major and minor id. Each TOP 1 subquery returns at most one value, or NULL when
            // nothing matches.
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
    WHEN 8 then (SELECT TOP 1 sc.name 
                 FROM sys.extended_properties ep  WITH (NOLOCK) 
                 INNER JOIN sys.table_types t WITH (NOLOCK) ON ep.major_id = t.user_type_id 
                 INNER JOIN sys.columns AS sc WITH (NOLOCK) ON t.type_table_object_id = sc.object_id AND ep.minor_id = sc.column_id 
                 WHERE sp.major_id = ep.major_id AND sp.minor_id = ep.minor_id)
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
        /// Returns one row per partition of each user table, with its owner, file groups, full-text
        /// settings, compression and change-tracking state.
        /// </summary>
        public override string GetSqlTablesScript()
        {
            // Both statements are put into one string, because the second reads the temp table the
            // first creates in the same session.
            var builder = new StringBuilder();
            // ix.index_id < 2 keeps only the heap or clustered index row, so each table appears
            // once and its FileGroup is the data space of that row. Tables shipped with the
            // server, and tables carrying a class 1, minor 0 extended property named
            // microsoft_database_tools_support, are excluded by the CASE that must come out as 0.
            builder.Append(@"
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
o.modify_date as LastModified,
CONVERT(bit, CASE WHEN ct.is_track_columns_updated_on IS NULL THEN 0 ELSE 1 END) AS TableChangeTrackingEnabled,
ct.is_track_columns_updated_on AS TableChangeTrackingTracksColumns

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

WHERE ix.index_id<2
AND (CAST(CASE WHEN o.is_ms_shipped = 1 THEN 1
WHEN (SELECT major_id FROM sys.extended_properties 
WHERE major_id = o.object_id AND minor_id = 0 AND class = 1 AND 
name = N'microsoft_database_tools_support') IS NOT NULL THEN 1
ELSE 0 
END AS bit)=0)
");
            // Joining sys.partitions with index_id <= 1 adds one row per partition of the table's
            // base structure, each with its own data_compression and partition number; the result
            // is sorted by schema, table name and partition number.
            builder.Append(@"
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
LastModified

FROM #RG_TMP_tables t

LEFT JOIN sys.partitions ps WITH (NOLOCK) ON ps.object_id=t.id AND ps.index_id <=1 
ORDER BY schemaname, name, ps.partition_number;
");
            // The returned text starts with the temp table drop, so it can be run again on the
            // same session.
            return builder.ToString();
        }

        /// <summary>
        /// Lists where user-defined types are used: as columns of objects, as parameters of
        /// objects, and as columns of table types.
        /// </summary>
        public override string GetSqlUdtDependencyScript()
        {
            // The three parts are joined with UNION ALL and share the same column order, which is
            // what UNION ALL requires. Each part keeps only types with user_type_id above 256.
            // Columns and parameters set IsTable, IsProcedure or IsFunction from the owning
            // object's type, while the third part reports the owning table type's name and schema
            // as the object and sets IsUDT to 1. Inner joins drop types that are not used
            // anywhere.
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
WHERE st.user_type_id>256

UNION ALL
SELECT 
st.name AS UDTName, syu.name AS UDTOwner, sc.name AS ColumnName, t2.name AS ObjectName, syu2.name AS ObjectOwner,
CONVERT(bit, 0) AS IsTable,
CONVERT(bit, 0) AS IsProcedure,
CONVERT(bit, 0) AS IsFunction,
CONVERT(bit, 1) AS IsUDT

FROM sys.types AS st WITH (NOLOCK)
LEFT JOIN sys.schemas AS syu WITH (NOLOCK) ON syu.schema_id=st.schema_id
INNER JOIN sys.columns AS sc WITH (NOLOCK) ON sc.user_type_id=st.user_type_id
INNER JOIN sys.table_types AS tt WITH (NOLOCK) ON tt.type_table_object_id=sc.object_id
INNER JOIN sys.types AS t2 WITH (NOLOCK) ON t2.user_type_id = tt.user_type_id
LEFT JOIN sys.schemas AS syu2 WITH (NOLOCK) ON t2.schema_id=syu2.schema_id
WHERE st.user_type_id>256";
        }

        /// <summary>
        /// Returns each full-text stoplist with the name of its owning principal, or NULL when none
        /// matches.
        /// </summary>
        public override string GetSqlStoplistScript()
        {
            // Neither this query nor the stopword query has an ORDER BY, so row order is not
            // fixed.
            return @"SELECT
fs.name,
p.name AS owner
FROM sys.fulltext_stoplists fs
LEFT JOIN sys.database_principals p on p.principal_id = fs.principal_id";
        }

        /// <summary>
        /// Returns the stopwords of every stoplist together with the stoplist name and language id.
        /// </summary>
        public override string GetSqlStopwordScript()
        {
            // The LEFT JOIN keeps a stoplist that has no stopwords as a single row with NULL
            // stopword and language_id.
            return @"SELECT
sl.name AS stoplist_name,
sw.stopword,
sw.language_id
FROM sys.fulltext_stoplists sl
LEFT JOIN sys.fulltext_stopwords sw on sw.stoplist_id = sl.stoplist_id
";
        }

        /// <summary>
        /// Returns user-defined CLR assemblies with owner, id, visibility, permission set and CLR
        /// name.
        /// </summary>
        public override string GetSqlAssembliesScript()
        {
            // s.is_user_defined = 1 leaves out assemblies the server supplies itself.
            return @"SELECT s.name, p.name AS owner, s.assembly_id, s.is_visible, 
 s.permission_set, s.clr_name 
FROM sys.assemblies AS s WITH (NOLOCK)
LEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id
WHERE s.is_user_defined = 1
";
        }

        /// <summary>
        /// Returns pairs of assembly ids in which the first assembly references the second, kept
        /// only when the referenced assembly is user-defined.
        /// </summary>
        public override string GetSqlAssemblyDependencies()
        {
            // Because the WHERE tests a column of the left-joined table, a reference whose target
            // is missing from sys.assemblies has NULL there and is dropped, just as with an inner
            // join.
            return @"SELECT ref.assembly_id, ref.referenced_assembly_id
FROM sys.assembly_references AS ref WITH (NOLOCK)
LEFT JOIN sys.assemblies refa WITH (NOLOCK) ON refa.assembly_id=ref.referenced_assembly_id
WHERE refa.is_user_defined = 1";
        }
        /// <summary>
        /// Returns the expression dependencies recorded for referencing objects, one row per
        /// reference, sorted by the referencing object's id.
        /// </summary>
        public override string GetSqlDependenciesScript()
        {
            // When a reference is caller-dependent, referenced_id is found by looking up an object
            // with the referenced entity name in schema_id 1; if no such object exists,
            // referenced_id is NULL. Only rows with referencing_class 1 are returned, and server,
            // database and schema names are passed through for references that point outside the
            // current database.
            return @"
SELECT
referencing_id,
CASE WHEN is_caller_dependent = 0 THEN referenced_id 
ELSE (SELECT o.object_id 
	  FROM sys.objects o
	  WHERE o.schema_id = 1 AND o.name = e.referenced_entity_name)
END AS referenced_id,
referenced_class,
referenced_server_name,
referenced_database_name,
referenced_schema_name,
referenced_entity_name,
is_schema_bound_reference
FROM sys.sql_expression_dependencies e
WHERE referencing_class = 1
ORDER BY referencing_id
";
        }

    }
}
