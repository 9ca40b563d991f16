/*
 * Turns a role grant into a GRANT or REVOKE statement; ScriptGrant and ScriptDeny wrap the result
 * in a Grants region. Both statements use one token sequence from GetGrantTokens, joined by single
 * spaces and ended with a semicolon. They differ only in the TO or FROM keyword and the admin
 * clause.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

using static ZalriLio.Oracle.SchemaCompare.ObjectModel.PrivilegeBase;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class RolePrivilegeScripter
    {
        #region Public Methods

        public static RegionCollection ScriptGrant(IRolePrivilege p, IScriptInformation scriptInfo)
        {
            var regions = new RegionCollection();
            regions.Add(new Region(RegionNames.Grants, GetGrantScript(p, scriptInfo)));
            return regions;
        }

        public static RegionCollection ScriptDeny(IRolePrivilege p, IScriptInformation scriptInfo)
        {
            var regions = new RegionCollection();
            regions.Add(new Region(RegionNames.Grants, GetRevokeScript(p, scriptInfo)));
            return regions;
        }

        #endregion
        #region Private Methods

        public static string GetGrantScript(IRolePrivilege p, IObjectMapper scriptInfo)
        {
            return "GRANT " + GetGrantRevokeBody(p, true, scriptInfo) + ";";
        }

        public static string GetRevokeScript(IRolePrivilege p, IObjectMapper scriptInfo)
        {
            return "REVOKE " + GetGrantRevokeBody(p, false, scriptInfo) + ";";
        }

        private static string GetGrantRevokeBody(IRolePrivilege p, bool grant, IObjectMapper scriptInfo)
        {
            return string.Join(" ", GetGrantTokens(p, grant, scriptInfo));
        }

        /// <summary>
        /// Tokens come in a fixed order: role, direction keyword, mapped and qualified grantee,
        /// then the optional clauses. For a common role R granted with admin option, the grant
        /// reads GRANT R TO grantee WITH ADMIN OPTION CONTAINER = ALL; and the revoke reads REVOKE
        /// R FROM grantee CONTAINER = ALL;
        /// </summary>
        private static IEnumerable<string> GetGrantTokens(IRolePrivilege p, bool grant, IObjectMapper scriptInfo)
        {
            // The role name is emitted as stored, without the mapping and qualification applied to
            // the grantee.
            yield return p.Role;
            yield return grant ? "TO" : "FROM";
            yield return scriptInfo.GetMappedSchema(p.Grantee).QualifyName();
            // ADMIN OPTION belongs only to GRANT; CONTAINER = ALL goes on both GRANT and REVOKE of
            // a common grant.
            if (grant)
            {
                if (p.AdminOption)
                {
                    yield return "WITH ADMIN OPTION";
                }
            }
            // A common grant applies to all containers.
            if (p.Common)
            {
                yield return "CONTAINER = ALL";
            }
        }

        #endregion
    }
}
