/*
 * Scripts each program-unit privilege as a grant in one region, ordered by role, and returns that
 * region alone; an empty collection still yields the one empty region.
 */
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class UserProgUnitPrivilegesScripter
	{
		public static RegionCollection ScriptObject(IPrivCollection<IProgUnitPrivilege> uop, IScriptInformation scriptInfo)
		{
			RegionCollection regions = new RegionCollection();

			Region roleRegion = new Region($@"Roles to program");

			foreach (IProgUnitPrivilege u in uop.Privileges.OrderBy(a => a.Role))
			{
				roleRegion.AddStatement(ProgUnitPrivilegeScripter.GetGrantScript(u, scriptInfo));
			}

			regions.Add(roleRegion);
			return regions;
		}
	}
}
