/*
 * Lists user tables from the backup views with schema, owner, full-text catalog and filegroup
 * details, sorted by name without regard to case. Ms-shipped tables and those tagged with the
 * microsoft_database_tools_support extended property are dropped. TableDefinition maps each output
 * column to a query column by alias and is built once, then cached.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCTablesPopulator : ISCSimplePopulator
	{
        private readonly BackupViews m_BackupViews;

		internal SCTablesPopulator(BackupViews backupViews)
		{
            m_BackupViews=backupViews;
        }

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql
		{
			get
			{
				var so=m_BackupViews.GetView(BackupViews.ViewIndex.Tables);
				var cols=m_BackupViews.GetView(BackupViews.ViewIndex.Schemas);
				var us=m_BackupViews.GetView(BackupViews.ViewIndex.Users);
                var fti=m_BackupViews.GetView(BackupViews.ViewIndex.FullTextIndexes);
                var ftc=m_BackupViews.GetView(BackupViews.ViewIndex.FullTextCatalogs);
                var six=m_BackupViews.GetView(BackupViews.ViewIndex.SysIndexesNotFiltered);
                var ds=m_BackupViews.GetView(BackupViews.ViewIndex.DataSpaces);
                var xp=m_BackupViews.GetView(BackupViews.ViewIndex.ExtendedProperties);

				// The data spaces view is joined three times: ds through the table's index row for
				// the row data, dsx through lob_data_space_id and fs through
				// filestream_data_space_id. Because the WHERE requires ix.index_id below 2, a
				// table with no such index row is dropped even though the join is LEFT, and a
				// table yields one row per matching index row. FullTextIndexed is 1 whenever a
				// catalog name was found, and ds.name fills both FullTextFileGroup and FileGroup;
				// the \r\n pieces only break the text into lines.
				return
				    "SELECT\r\n" +
                        "o.name AS name, \r\n" +
                        "os.name AS schemaname,\r\n" +
                        "o.object_id AS id,\r\n" +
                        "p.name AS owner,\r\n" +
                        "ftc.name AS FullTextCatalogName,\r\n" +
                        "(CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\n" +
                        "fti.change_tracking_state AS FullTextChangeTracking,\r\n" +
                        "ds.name AS FullTextFileGroup,\r\n" +
                        "ds.name AS FileGroup,\r\n" +
                        "dsx.name AS TextFileGroup,\r\n" +
                        "fs.name AS FilestreamFileGroup,\r\n" +
                        "ds.type AS dataspacetype\r\n" +
                    "FROM "+so.ViewName+" o\r\n" +
                    "LEFT JOIN " + cols.ViewName + " os ON os.schema_id=o.schema_id\r\n" +
                    "LEFT JOIN " + us.ViewName + " p ON p.principal_id=o.principal_id\r\n" +
                    "LEFT JOIN " + fti.ViewName + " fti ON fti.object_id=o.object_id\r\n" +
                    "LEFT JOIN " + ftc.ViewName + " ftc ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id\r\n" +
                    "LEFT JOIN " + six.ViewName + " ix ON ix.object_id=o.object_id\r\n" + 
                    "LEFT JOIN " + ds.ViewName + " ds ON ds.data_space_id=ix.data_space_id\r\n" + 
                    "LEFT JOIN " + ds.ViewName + " dsx ON dsx.data_space_id=o.lob_data_space_id\r\n" + 
                    "LEFT JOIN " + ds.ViewName + " fs ON fs.data_space_id=o.filestream_data_space_id\r\n" +
					"WHERE ix.index_id<2 AND " +
						"((CASE WHEN o.is_ms_shipped = 1 then 1 " +
    					            "WHEN (SELECT xp.major_id FROM " + xp.ViewName + " xp WHERE " +
                                          "xp.major_id = o.object_id AND xp.minor_id = 0 AND xp.class = 1 AND " +
                                          "xp.name = 'microsoft_database_tools_support') IS NOT NULL THEN 1 " +
                                    "ELSE 0 " +
                        "END)=0)\r\n" +
					"ORDER BY o.name COLLATE NOCASE";
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				// Built on first read and reused afterwards.
				if (m_Defn==null)
				{
					this.m_Defn=new TableDefinition()
					{
						new TableDefinitionComponents("name", DBTypes.TVarchar,128,"name"),						
						new TableDefinitionComponents("SchemaName", DBTypes.TVarchar,128,"schemaname"),						
						new TableDefinitionComponents("id", DBTypes.TInt,0,"id"),						
						new TableDefinitionComponents("owner", DBTypes.TVarchar,128,"owner"),						
						new TableDefinitionComponents("FullTextCatalogName",DBTypes.TVarchar,128,"FullTextCatalogName"),						
						new TableDefinitionComponents("FullTextIndexed",DBTypes.TBool,0,"FullTextIndexed"),						
						new TableDefinitionComponents("FullTextChangeTracking",DBTypes.TVarchar,1,"FullTextChangeTracking"),						
						new TableDefinitionComponents("FullTextFileGroup",DBTypes.TVarchar,128,"FullTextFileGroup"),						
						new TableDefinitionComponents("FileGroup",DBTypes.TVarchar,128,"FileGroup"),						
						new TableDefinitionComponents("TextFileGroup",DBTypes.TVarchar,128,"TextFileGroup"),						
						new TableDefinitionComponents("FilestreamFileGroup",DBTypes.TVarchar,128,"FilestreamFileGroup"),						
                        new TableDefinitionComponents("dataspacetype",DBTypes.TVarchar,2,"dataspacetype"),						
					};
				}
				return this.m_Defn;
			}
		}
		#endregion

		#region Class Member Declarations
		private TableDefinition m_Defn;
		#endregion
    }
}
