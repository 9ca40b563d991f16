/*
 * Lists every symmetric key in the backup views with its owner's name and describes the
 * eight-column table its rows fill, a layout built once and then cached in m_Defn.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCSymmetricKeyPopulator : ISCSimplePopulator
	{
        private readonly BackupViews m_BackupViews;

		internal SCSymmetricKeyPopulator(BackupViews backupViews)
		{
            m_BackupViews=backupViews;
		}

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql
		{
			get
			{
                BackupView a=m_BackupViews.GetView(BackupViews.ViewIndex.SymmetricKeys);
                BackupView u=m_BackupViews.GetView(BackupViews.ViewIndex.Users);
				// There is no WHERE clause, so all keys are returned; the LEFT JOIN leaves owner
				// null when the key's principal has no row in the Users view.
				return
					"SELECT " +
					"c.name AS name," +
					"c.symmetric_key_id as id," +
					"p.name AS owner," +
					"c.create_date AS CreateDate," +
					"c.modify_date AS ModifyDate," +
					"c.key_guid AS KeyGuid," +
					"c.key_length as KeyLength," +
					"c.key_algorithm as KeyAlgorithm " +
				"FROM " + a.ViewName + " c " +
				"LEFT JOIN " + u.ViewName + " AS p ON p.principal_id=c.principal_id";
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (m_Defn==null)
				{
					// Each column copies the query column of the same alias; KeyAlgorithm allows
					// 10 characters and KeyGuid is typed as a guid.
					this.m_Defn=new TableDefinition()
					{
						new TableDefinitionComponents("name", DBTypes.TVarchar,128,"name"),
						new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
						new TableDefinitionComponents("owner", DBTypes.TVarchar,128,"owner"),
						new TableDefinitionComponents("CreateDate", DBTypes.TDate,0,"CreateDate"),
						new TableDefinitionComponents("ModifyDate", DBTypes.TDate,0,"ModifyDate"),
						new TableDefinitionComponents("KeyGuid", DBTypes.TGuid,32,"KeyGuid"),
						new TableDefinitionComponents("KeyLength", DBTypes.TInt,0,"KeyLength"),
						new TableDefinitionComponents("KeyAlgorithm", DBTypes.TVarchar,10,"KeyAlgorithm"),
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
