/*
 * Scripts each system privilege as a grant in one region and returns it as the collection's only
 * region.
 */
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class UserSystemPrivilegesScripter
	{
		public static RegionCollection ScriptObject(IPrivCollection<ISystemPrivilege> uop, IScriptInformation scriptInfo)
		{
			RegionCollection regions = new RegionCollection();

			// to user
			Region roleRegion = new Region($@"System privileges to user");

			// Sorting by grantee, then privilege type, then the unknown-type value gives the same
			// grant order on every run.
			foreach (ISystemPrivilege u in uop.Privileges.OrderBy(a => a.Grantee).
				ThenBy(a => a.PrivilegeType).
				ThenBy(a => a.UnknownPrivilegeType))
			{
				roleRegion.AddStatement(SystemPrivilegeScripter.GetGrantScript(u, scriptInfo));
			}

			regions.Add(roleRegion);
			return regions;
		}
	}
}
