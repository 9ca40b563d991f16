/*
 * For each column whose type is a user type in the backup views, lists the type's name and schema,
 * the column, the owning object and its schema, and flags saying whether that object is a table,
 * procedure or function. The layout is built once and cached in m_Defn.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCUDTDependencyPopulator : ISCSimplePopulator
	{
		internal SCUDTDependencyPopulator(BackupViews backupViews)
		{
			m_BackupViews=backupViews;
		}

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql
		{
			get
			{
				var types=m_BackupViews.GetView(BackupViews.ViewIndex.SysTypes);
				var schemas=m_BackupViews.GetView(BackupViews.ViewIndex.Schemas);
				var cols=m_BackupViews.GetView(BackupViews.ViewIndex.Columns);
				var objs=m_BackupViews.GetView(BackupViews.ViewIndex.Objects);

				// The INNER JOINs drop types that no column uses and give one row per using
				// column; the schemas view is joined twice, ss for the type and syu2 for the
				// object. Each flag is a comparison over two-character type codes, so an object of
				// type 'FN' gives IsFunction 1 and the other two 0. Only types with user_type_id
				// above 256 are kept.
				return
					@"SELECT 
                        st.name AS UDTName, 
                        ss.name AS UDTOwner, 
                        sc.name AS ColumnName, 
                        so.name AS ObjectName, 
                        syu2.name AS ObjectOwner,
                        (so.type = 'U ' OR so.type = 'S ') AS IsTable,
                        (so.type = 'P ' OR so.type = 'PC' OR so.type = 'RF' OR so.type='X ') AS IsProcedure,
                        (so.type = 'IF' OR so.type = 'FN' OR so.type = 'TF') AS IsFunction
                        FROM " + types.ViewName + @" AS st 
                        LEFT JOIN " + schemas.ViewName + @"  AS ss ON ss.schema_id=st.schema_id
                        INNER JOIN " + cols.ViewName + @"  AS sc ON sc.user_type_id=st.user_type_id
                        INNER JOIN " + objs.ViewName + @"  AS so ON so.object_id=sc.object_id 
                        LEFT JOIN " + schemas.ViewName + @" AS syu2 ON so.schema_id=syu2.schema_id
                        WHERE st.user_type_id>256";

			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (m_Defn==null)
				{
					this.m_Defn=new TableDefinition()
					{
						new TableDefinitionComponents("UDTName",DBTypes.TVarchar,128,"UDTName"),
						new TableDefinitionComponents("UDTOwner",DBTypes.TVarchar,128,"UDTOwner"),
						new TableDefinitionComponents("ColumnName",DBTypes.TVarchar,128,"ColumnName"),
						new TableDefinitionComponents("ObjectName",DBTypes.TVarchar,128,"ObjectName"),
						new TableDefinitionComponents("ObjectOwner",DBTypes.TVarchar,128,"ObjectOwner"),
						new TableDefinitionComponents("IsTable",DBTypes.TBool,0,"IsTable"),
						new TableDefinitionComponents("IsProcedure",DBTypes.TBool,0,"IsProcedure"),
						new TableDefinitionComponents("IsFunction",DBTypes.TBool,0,"IsFunction"),
					};
				}
				return this.m_Defn;
			}
		}
		#endregion

		#region Class Member Declarations
		private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;
		#endregion
    }
}
