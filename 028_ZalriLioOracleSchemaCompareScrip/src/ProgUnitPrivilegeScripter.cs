/*
 * Scripts grants and revokes of roles on program units, each wrapped in a Grants region.
 * GetGrantScript and GetRevokeScript share one token list joined by spaces. They differ only in
 * the leading verb and in TO versus FROM.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.Utils;

    public static class ProgUnitPrivilegeScripter
    {
        public static RegionCollection ScriptGrant(IProgUnitPrivilege p, IScriptInformation scriptInfo)
        {
            return new RegionCollection {new Region(RegionNames.Grants, GetGrantScript(p, scriptInfo))};
        }

        public static RegionCollection ScriptDeny(IProgUnitPrivilege p, IScriptInformation scriptInfo)
        {
            return new RegionCollection { new Region(RegionNames.Grants, GetRevokeScript(p, scriptInfo)) };
        }

        public static string GetGrantScript(IProgUnitPrivilege p, IObjectMapper scriptInfo)
        {
            return "GRANT " + GetGrantRevokeBody(p, true, scriptInfo) + ";";
        }

        public static string GetRevokeScript(IProgUnitPrivilege p, IObjectMapper scriptInfo)
        {
            return "REVOKE " + GetGrantRevokeBody(p, false, scriptInfo) + ";";
        }

        private static string GetGrantRevokeBody(IProgUnitPrivilege p, bool grant, IObjectMapper scriptInfo)
        {
            var body = string.Join(" ", GetGrantTokens(p, grant, scriptInfo));
            return body;
        }

        private static IEnumerable<string> GetGrantTokens(IProgUnitPrivilege p, bool grant, IObjectMapper scriptInfo)
        {
            yield return p.Role;
            yield return grant ? "TO" : "FROM";
            // The privilege type is written using the name that
            // SKE<ProgUnitPrivilegeType>.GetNameForType returns for it.
            yield return SKE<ProgUnitPrivilegeType>.GetNameForType(p.PrivilegeType);
            // Only the owner goes through schema mapping, and the object name is appended after a
            // dot. Example: granting role R gives GRANT R TO, then the type name, then the mapped
            // schema, a dot and the object name, closed by a semicolon.
            yield return scriptInfo.GetMappedSchema(p.Owner).QualifyName() + "." + p.ObjectName;
        }
    }
}
