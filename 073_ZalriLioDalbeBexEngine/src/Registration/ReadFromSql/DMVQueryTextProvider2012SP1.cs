/*
 * Builds T-SQL text that reads index metadata from SQL Server catalog views. The index script is
 * one batch: it fills a temp table with index, column, filegroup, XML, spatial and full-text
 * details, optionally keeps only objects modified since a given time, then joins that table to a
 * temp copy of partition compression rows. The final rows are sorted so the rows of one index stay
 * together. Two further queries return selective XML index paths and namespaces, each labelled
 * with its index name. The methods only return query text and execute nothing.
 */
using System;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
	internal class DMVQueryTextProvider2012SP1 : DMVQueryTextProvider2012
	{
		public override string GetSqlIndexScript(DateTime? since = null)
		{
			// The text stops inside the WHERE clause so the optional date filter can be appended
			// as one more AND before the ORDER BY. The left join to sys.index_columns gives one
			// row per index column, so an index with three columns yields three rows. Types 1 and
			// 5 count as clustered, 5 and 6 as columnstore, and 3 as XML. For types 3 and 4,
			// NoRecompute comes from the subquery over stats on child objects with the same name;
			// other types read it from sys.stats. Dropping the temp table first lets the batch run
			// again on the same connection.
			StringBuilder stringBuilder = new StringBuilder("\r\nif object_id('tempdb..#RG_TMP_indexes') is not null drop table #RG_TMP_indexes\r\nSELECT \r\nCONVERT(bit, CASE i.type WHEN 1 THEN 1 WHEN 5 THEN 1 ELSE 0 END) AS [Clustered],\r\nCONVERT(bit, CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,\r\nCONVERT(bit, CASE i.type WHEN 5 THEN 1 WHEN 6 THEN 1 ELSE 0 END) AS Columnstore,\r\ni.is_unique AS [Unique],\r\nic.is_included_column AS [Included],\r\ni.is_unique_constraint AS UniqueConstraint,\r\ni.is_primary_key AS [Primary],\r\ni.ignore_dup_key AS IgnoreDupKey,\r\ni.is_padded AS IsPadIndex,\r\nCONVERT(bit, CASE WHEN o.type='U' THEN 1 ELSE 0 END) AS IsTable,\r\nCONVERT(bit, CASE WHEN o.type='V' THEN 1 ELSE 0 END) AS IsView,\r\nCONVERT(bit, CASE WHEN fi.object_id IS NOT NULL THEN 1 ELSE 0 END) AS FullTextKey,\r\nfg.name AS FileGroup,\r\no.name AS ParentName,\r\nos.name AS SchemaName,\r\ni.name AS IndexName,\r\ni.fill_factor AS [FillFactor],\r\nc.name AS ColumnName,\r\nic.is_descending_key AS Descending,\r\nCONVERT (bit, 0) AS [Statistics],\r\nCASE WHEN i.type IN (3, 4) THEN i.no_recompute ELSE s.no_recompute END AS NoRecompute,\r\n0 AS IsIncremental,\r\ni.data_space_id,\r\nfg.type AS dataspacetype,\r\ni.index_id AS indexid,\r\nx.using_xml_index_id AS [UsingIndex],\r\nxi.name AS [UsingIndexName],\r\nx.secondary_type AS [SecondaryXmlType],\r\nic.key_ordinal,\r\nic.partition_ordinal,\r\ni.allow_row_locks,\r\ni.allow_page_locks,\r\ni.is_disabled,\r\ni.filter_definition,\r\nsi.spatial_index_type,\r\nsi.tessellation_scheme,\r\nsit.bounding_box_xmin,\r\nsit.bounding_box_ymin,\r\nsit.bounding_box_xmax,\r\nsit.bounding_box_ymax,\r\nsit.level_1_grid,\r\nsit.level_2_grid,\r\nsit.level_3_grid,\r\nsit.level_4_grid,\r\nsit.cells_per_object,\r\nCONVERT(bit, CASE kc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,\r\nkc.object_id AS ObjectID,\r\ni.object_id AS ParentObjectId,\r\nfi.property_list_id,\r\nx.xml_index_type,\r\nsxip.name AS primary_index_path_name\r\n\r\nINTO #RG_TMP_indexes\r\n\r\nFROM (SELECT * ,(SELECT nrp.no_recompute from sys.objects nro \r\nJOIN sys.stats nrp ON nro.object_id = nrp.object_id \r\nWHERE nro.parent_object_id = i.object_id AND nrp.name = i.NAME \r\nAND i.type IN (3, 4)) AS no_recompute \r\nFROM sys.indexes i WITH (NOLOCK))i \r\nLEFT JOIN sys.key_constraints kc WITH (NOLOCK) ON kc.parent_object_id = i.object_id AND kc.unique_index_id = i.index_id\r\nLEFT JOIN sys.data_spaces fg WITH (NOLOCK) ON fg.data_space_id=i.data_space_id\r\nLEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.index_id=i.index_id\r\nLEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id\r\nLEFT JOIN sys.stats s WITH (NOLOCK) on s.object_id=i.object_id AND s.name=i.name\r\nLEFT JOIN sys.xml_indexes x WITH (NOLOCK) on i.object_id=x.object_id AND i.index_id=x.index_id\r\nLEFT JOIN sys.xml_indexes xi WITH (NOLOCK) on i.object_id=xi.object_id AND x.using_xml_index_id = xi.index_id\r\nLEFT JOIN sys.spatial_indexes AS si WITH (NOLOCK) ON i.object_id=si.object_id AND i.index_id=si.index_id\r\nLEFT JOIN sys.spatial_index_tessellations AS sit WITH (NOLOCK) ON i.object_id = sit.object_id AND i.index_id = sit.index_id\r\nLEFT JOIN sys.fulltext_indexes fi WITH (NOLOCK) on fi.object_id = i.object_id AND fi.unique_index_id = i.index_id\r\nLEFT JOIN sys.selective_xml_index_paths sxip WITH (NOLOCK) on sxip.object_id = x.object_id AND sxip.path_id = x.path_id\r\n\r\nWHERE \r\no.type IN ('U', 'V', 'TF', 'TT')\r\nAND i.is_hypothetical = 0\r\n");
			// With no value, every matching index is returned.
			if (since.HasValue)
			{
				// The "s" format writes culture-independent yyyy-MM-ddTHH:mm:ss text, which is
				// embedded as a quoted literal rather than passed as a parameter. Rows whose
				// modify_date is null are kept.
				stringBuilder.AppendLine(string.Format("AND (o.modify_date >= '{0}' OR o.modify_date IS NULL)", since.Value.ToString("s")));
			}
			// The ORDER BY closes the first SELECT. Partition rows are joined on object and index
			// id, so each column row repeats once per partition; an index with four partitions and
			// two columns gives eight rows. Sorting on partition number last keeps those copies
			// adjacent. The left join keeps rows with no partition match, with null compression
			// values.
			stringBuilder.Append("ORDER BY ParentObjectId, SecondaryXmlType, indexid, key_ordinal;\r\n\r\nif object_id('tempdb..#partitions_indexes') is not null drop table #partitions_indexes\r\nselect object_id, index_id, data_compression, partition_number\r\ninto #partitions_indexes\r\nFROM sys.partitions\r\n\r\nSELECT\r\n[Clustered],\r\n[Xml],\r\n[Columnstore],\r\n[Unique],\r\n[Included],\r\nUniqueConstraint,\r\n[Primary],\r\nIgnoreDupKey,\r\nIsPadIndex,\r\nIsTable,\r\nIsView,\r\n[FullTextKey],\r\n[FileGroup],\r\nParentName,\r\nSchemaName,\r\nIndexName,\r\n[FillFactor],\r\nColumnName,\r\nDescending,\r\n[Statistics],\r\n[NoRecompute],\r\nIsIncremental,\r\ndata_space_id,\r\ndataspacetype,\r\nindexid,\r\n[UsingIndex],\r\n[UsingIndexName],\r\n[SecondaryXmlType],\r\nkey_ordinal,\r\npartition_ordinal,\r\nallow_row_locks,\r\nallow_page_locks,\r\nis_disabled,\r\nfilter_definition,\r\nspatial_index_type,\r\ntessellation_scheme,\r\nbounding_box_xmin,\r\nbounding_box_ymin,\r\nbounding_box_xmax,\r\nbounding_box_ymax,\r\nlevel_1_grid,\r\nlevel_2_grid,\r\nlevel_3_grid,\r\nlevel_4_grid,\r\ncells_per_object,\r\nps.data_compression,\r\nps.partition_number AS data_compression_partition_number,\r\nis_system_named,\r\nObjectID,\r\nParentObjectId,\r\nproperty_list_id,\r\nxml_index_type,\r\nprimary_index_path_name\r\n\r\nFROM #RG_TMP_indexes\r\n\r\nLEFT JOIN #partitions_indexes ps WITH (NOLOCK) ON ps.object_id=ParentObjectId AND ps.index_id = indexid\r\nORDER BY ParentObjectId, [SecondaryXmlType], indexid, key_ordinal, data_compression_partition_number;\r\n");
			return stringBuilder.ToString();
		}

		public override string GetSqlSelectiveXmlIndexPaths()
		{
			// Path max_length is in bytes, so nchar and nvarchar lengths are halved to give
			// characters: a stored 100 becomes 50. The value -1 is passed through unchanged. The
			// left join to sys.types keeps paths with no matching type, whose type name is then
			// null.
			return "SELECT  i.name AS index_name ,\r\nip.path_id ,\r\npath ,\r\nip.name AS path_name ,\r\npath_type ,\r\nxquery_type_description ,\r\nxquery_max_length ,\r\nis_node AS is_node_hint,\r\nt.name AS sql_type_description,\r\nCASE WHEN ip.max_length!=-1 AND t.name IN (N'nchar', N'nvarchar') THEN ip.max_length/2 ELSE ip.max_length END AS sql_type_max_length,\r\nip.precision AS sql_type_precision,\r\nip.scale AS sql_type_scale,\r\nis_singleton\r\nFROM    sys.selective_xml_index_paths ip\r\nINNER JOIN sys.xml_indexes i ON i.object_id = ip.object_id\r\n                                AND i.index_id = ip.index_id\r\nLEFT JOIN sys.types t WITH (NOLOCK) ON ip.user_type_id=t.user_type_id";
		}

		public override string GetSqlSelectiveXmlIndexNamespaces()
		{
			// The inner join drops namespace rows that have no matching XML index, and it supplies
			// the index name used to label each row.
			return "SELECT  i.name AS index_name ,\r\niname.uri,\r\niname.prefix\r\nFROM    sys.selective_xml_index_namespaces iname\r\nINNER JOIN sys.xml_indexes i ON i.object_id = iname.object_id\r\n                                AND i.index_id = iname.index_id";
		}
	}
}
