/*
 * Supplies the query and three-field definition for listing the schema name, object name and id of
 * catalog objects of many types, read from the backup's object and schema views.
 */
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using System.Data.OleDb;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCIDPopulator: ISCSimplePopulator
	{
		private TableDefinition m_Defn = null;
		private BackupViews m_BackupViews;

		internal SCIDPopulator(BackupViews backupViews)
		{
			m_BackupViews = backupViews;
		}

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql 
		{
			get 
			{
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);
				BackupView objects = m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);

				// Single-letter type codes carry a trailing space because the object type column
				// is two characters wide, so 'P ', 'S ', 'U ', 'V ' and 'D ' must keep that space
				// to match. ownername holds the schema name.
				return @"SELECT 
                            ss.name AS ownername, 
                            o.name AS name, 
                            o.object_id AS id   
                        FROM " + objects.ViewName + @" o 
                        LEFT JOIN " + schemas.ViewName + @" AS ss ON ss.schema_id=o.schema_id
                        WHERE o.type IN ('FN', 'IF', 'P ', 'S ', 'TR', 'TF', 'U ', 'V ', 'D ', 'SN', 'PC', 'FS', 'AF', 'FT', 'TA')";
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition 
		{
			get 
			{
				// Created once and reused on later reads.
				if (m_Defn == null)
				{
					m_Defn = new TableDefinition
					{
						new TableDefinitionComponents("ownername",  DBTypes.TVarchar,  128, "ownername"),
						new TableDefinitionComponents("name",  DBTypes.TVarchar,  128, "name"),
						new TableDefinitionComponents("id",  DBTypes.TInt, 0, "id")
					};
				}
				return m_Defn;
			}
		}

		#endregion
	}
}
