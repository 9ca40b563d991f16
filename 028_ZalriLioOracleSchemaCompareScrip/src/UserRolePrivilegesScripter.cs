/*
 * Scripts each role privilege as a grant in one region, ordered by role, and returns a collection
 * holding just that region, even when it has no statements.
 */
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class UserRolePrivilegesScripter
	{
		public static RegionCollection ScriptObject(IPrivCollection<IRolePrivilege> uop, IScriptInformation scriptInfo)
		{
			RegionCollection regions = new RegionCollection();

			// to user
			Region roleRegion = new Region($@"Role privileges to user");

			foreach (IRolePrivilege u in uop.Privileges.OrderBy(a => a.Role))
			{
				roleRegion.AddStatement(RolePrivilegeScripter.GetGrantScript(u, scriptInfo));
			}

			regions.Add(roleRegion);
			return regions;
		}
	}
}
