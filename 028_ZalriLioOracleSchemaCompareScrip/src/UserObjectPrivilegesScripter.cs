/*
 * Turns a user's object privileges into three regions of grant statements: the user's own
 * privileges, privileges from the others list, and a redundant region. Privileges flagged circular
 * in either list are taken out of their list and gathered in that redundant region. Every list is
 * sorted with the same multi-key order before scripting. The three regions are always added in
 * source, target, redundant order, even when a region has no statements.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class UserObjectPrivilegesScripter
	{
		public static RegionCollection ScriptObject(IUserObjectPrivileges uop, IScriptInformation scriptInfo)
		{
			RegionCollection regions = new RegionCollection();

			Region regionSource = new Region(@"Source privileges");
			Region regionTarget = new Region(@"Target privileges");
			Region regionRedundant = new Region(@"Redundant privileges");

            // Two privileges count as equal when their BindingKey values are equal, so a circular
            // privilege present in both lists is scripted once in the redundant region.
            IEqualityComparer<IObjectPrivilege> comparer = new PredicateComparer<IObjectPrivilege>((a, b) => (a.BindingKey).Equals(b.BindingKey), a => a.BindingKey.GetHashCode());

            var targetPrivilegesEX = new HashSet<IObjectPrivilege>(comparer);

            foreach (IObjectPrivilege u in OrderPrivileges(uop.MyPrivileges))
            {
                if (u.IsCircular == true)
                {
                    targetPrivilegesEX.Add(u);
                }
                else
                {
                    regionSource.AddStatement(ObjectPrivilegeScripter.GetGrantScript(u, scriptInfo));
                }
            }

            foreach (IObjectPrivilege u in OrderPrivileges(uop.OthersPrivileges))
            {
                if (u.IsCircular==true)
                {
                    targetPrivilegesEX.Add(u);
                    continue;
                }
                regionTarget.AddStatement(ObjectPrivilegeScripter.GetGrantScript(u, scriptInfo));
            }

            // The set is sorted again because HashSet enumeration order is not defined; this keeps
            // the redundant grants in the same order as the other regions.
            foreach (IObjectPrivilege u in OrderPrivileges(targetPrivilegesEX))
            {
                regionRedundant.AddStatement(ObjectPrivilegeScripter.GetGrantScript(u, scriptInfo));
            }
            
            regions.Add(regionSource);
			regions.Add(regionTarget);
            regions.Add(regionRedundant);
            return regions;
		}

        /// <summary>
        /// Keys run from owner to hierarchy; ties on an earlier key are broken by the later ones,
        /// so a full tie only happens when all nine keys match.
        /// </summary>
        private static IEnumerable<IObjectPrivilege> OrderPrivileges(IEnumerable<IObjectPrivilege> p)
        {
            return p.OrderBy(a => a.Owner).
                    ThenBy(a => a.PrivilegeType).
                    ThenBy(a => a.UnknownPrivilegeType).
                    ThenBy(a => a.ScriptedType).
                    ThenBy(a => a.ObjectName).
                    ThenBy(a => a.SubObjectName).
                    ThenBy(a => a.Grantee).
                    ThenBy(a => a.Grantable).
                    ThenBy(a => a.Hierarchy);
        }
	}
}
