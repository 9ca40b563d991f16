/*
 * Reads message types from the backup's catalog views with their owner, id, validation setting and
 * optional XML schema collection. The columns are exposed through a lazily built definition that
 * maps each alias to a column of the same name.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCMessageTypePopulator : ISCSimplePopulator
	{
		private TableDefinition m_Defn;
		private readonly BackupViews m_BackupViews;
		internal SCMessageTypePopulator(BackupViews backupViews)
		{
			this.m_BackupViews = backupViews;
		}
		string ISCSimplePopulator.Sql
		{
			get
			{
				BackupView messageTypesView = this.m_BackupViews.GetView(30);
				BackupView xmlSchemaCollectionsView = this.m_BackupViews.GetView(5);
				BackupView schemasView = this.m_BackupViews.GetView(7);
				BackupView principalsView = this.m_BackupViews.GetView(8);
				// All joins are LEFT JOINs, so a message type with no schema collection or owner
				// is still returned, with collectionname, collectionschema or owner set to null.
				// The collection's schema is reached through the collection, not through the
				// message type.
				return "SELECT \r\n                        s.name AS name, \r\n                        p.name AS owner, \r\n                        s.message_type_id AS id, \r\n                        s.validation AS validation, \r\n                        x.name AS collectionname, \r\n                        xs.name as collectionschema \r\n                        FROM " + messageTypesView.ViewName + " s\r\n                        LEFT JOIN " + xmlSchemaCollectionsView.ViewName + " AS x ON x.xml_collection_id=s.xml_collection_id\r\n                        LEFT JOIN " + schemasView.ViewName + " AS xs ON xs.schema_id=x.schema_id\r\n                        LEFT JOIN " + principalsView.ViewName + " AS p ON p.principal_id=s.principal_id";
			}
		}
		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (this.m_Defn == null)
				{
					// name allows 1024 characters while the other names allow 128, and validation
					// is held in at most 4 characters.
					this.m_Defn = new TableDefinition
					{
						new TableDefinitionComponents("name", DBTypes.TVarchar, 1024, "name"),
						new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
						new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
						new TableDefinitionComponents("validation", DBTypes.TVarchar, 4, "validation"),
						new TableDefinitionComponents("collectionname", DBTypes.TVarchar, 128, "collectionname"),
						new TableDefinitionComponents("collectionschema", DBTypes.TVarchar, 128, "collectionschema")
					};
				}
				return this.m_Defn;
			}
		}
	}
}
