/*
 * Builds GRANT and REVOKE statements for a system privilege, each wrapped in a single Grants
 * region by ScriptGrant or ScriptDeny. Both statements share GetGrantRevokeBody, which writes the
 * privilege name, then TO or FROM with the mapped grantee, then any option clauses.
 */
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using static ZalriLio.Oracle.SchemaCompare.ObjectModel.PrivilegeBase;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class SystemPrivilegeScripter
	{
		public static RegionCollection ScriptGrant(ISystemPrivilege p, IScriptInformation scriptInfo)
		{
			return new RegionCollection
			{
				new Region(RegionNames.Grants, GetGrantScript(p, scriptInfo))
			};
		}

		public static RegionCollection ScriptDeny(ISystemPrivilege p, IScriptInformation scriptInfo)
		{
			return new RegionCollection
			{
				new Region(RegionNames.Grants, GetRevokeScript(p, scriptInfo))
			};
		}

		/// <summary>
		/// Only GetMappedSchema is used, so the narrower IObjectMapper is enough here.
		/// </summary>
		public static string GetGrantScript(ISystemPrivilege p, IObjectMapper scriptInfo)
		{
			return "GRANT " + GetGrantRevokeBody(p, true, scriptInfo) + ";";
		}

		public static string GetRevokeScript(ISystemPrivilege p, IObjectMapper scriptInfo)
		{
			return "REVOKE " + GetGrantRevokeBody(p, false, scriptInfo) + ";";
		}

		private static string GetGrantRevokeBody(ISystemPrivilege p, bool grant, IObjectMapper scriptInfo)
		{
			StringWriter writer = new StringWriter();
			// When the type is Error, the stored UnknownPrivilegeType text is written verbatim
			// instead of a name looked up from the enum value.
			if(((IPrivType<SystemPrivilegeType>)p).PrivilegeType == SystemPrivilegeType.Error)
			{
				writer.Append(((IPrivType<SystemPrivilegeType>)p).UnknownPrivilegeType);
			}
			else
			{
				writer.Append(SKE<SystemPrivilegeType>.GetNameForType(((IPrivType<SystemPrivilegeType>)p).PrivilegeType));
			}
			writer.Append(grant ? " TO " : " FROM ");
			// The grantee is mapped to the target schema before qualifying; the trailing space
			// lets the option clauses append directly.
			writer.Append(StringUtils.QualifyName(scriptInfo.GetMappedSchema(p.Grantee)) + " ");
			// ADMIN OPTION is written only on GRANT; CONTAINER = ALL is written on both GRANT and
			// REVOKE of a common privilege.
			if(grant)
			{
				if(((IBothOptions)p).AdminOption)
				{
					writer.Append("WITH ADMIN OPTION ");
				}
			}
			if(((IBothOptions)p).Common)
			{
				writer.Append("CONTAINER = ALL ");
			}
			// Every clause ends with a space, so trimming removes the last one before the caller
			// adds ';', giving "... WITH ADMIN OPTION;" rather than "... OPTION ;".
			writer.TrimEnd();
			return writer.ToString();
		}
	}
}
