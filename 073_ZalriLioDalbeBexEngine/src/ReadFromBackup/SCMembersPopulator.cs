/*
 * Lists role memberships from the backup's catalog views as pairs of member name and role name. A
 * lazily built two-column definition maps the two aliases straight through.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCMembersPopulator : ISCSimplePopulator
	{
		private TableDefinition m_Defn;
		private readonly BackupViews m_BackupViews;
		internal SCMembersPopulator(BackupViews backupViews)
		{
			this.m_BackupViews = backupViews;
		}
		string ISCSimplePopulator.Sql
		{
			get
			{
				BackupView roleMembersView = this.m_BackupViews.GetView(61);
				BackupView principalsView = this.m_BackupViews.GetView(8);
				// p1 is the role and p2 the member. Both joins are inner, so a membership whose
				// role or member principal is missing from the principals view produces no row.
				return "SELECT \r\n                            p2.name AS UserName, \r\n                            p1.name AS GroupName\r\n                        FROM " + roleMembersView.ViewName + " AS rm\r\n                        INNER JOIN " + principalsView.ViewName + " AS p1 ON rm.role_principal_id=p1.principal_id\r\n                        INNER JOIN " + principalsView.ViewName + " AS p2 ON rm.member_principal_id=p2.principal_id";
			}
		}
		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (this.m_Defn == null)
				{
					this.m_Defn = new TableDefinition
					{
						new TableDefinitionComponents("UserName", DBTypes.TVarchar, 128, "UserName"),
						new TableDefinitionComponents("GroupName", DBTypes.TVarchar, 128, "GroupName")
					};
				}
				return this.m_Defn;
			}
		}
	}
}
