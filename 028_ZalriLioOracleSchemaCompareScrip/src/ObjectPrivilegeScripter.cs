/*
 * Renders an object privilege as a single GRANT or REVOKE statement. Both public methods share one
 * body builder, which differs only in the keyword, the TO/FROM direction and which parts are
 * included.
 */
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System.Text.RegularExpressions;
using System;
using static ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class ObjectPrivilegeScripter
    {
        public static string GetGrantScript(IObjectPrivilege p, IObjectMapper scriptInfo)
        {
            return "GRANT " + GetGrantRevokeBody(p, true, scriptInfo);
        }
        public static string GetRevokeScript(IObjectPrivilege p, IObjectMapper scriptInfo)
        {
            return "REVOKE " + GetGrantRevokeBody(p, false, scriptInfo);
        }

        private static string GetGrantRevokeBody(IObjectPrivilege p, bool grant, IObjectMapper scriptInfo)
        {
        	string privilegeType = p.PrivilegeType != ObjectPrivilegeType.Error ? SKE<ObjectPrivilegeType>.GetNameForType(p.PrivilegeType) : p.UnknownPrivilegeType;
        	// The parenthesised sub-object and the HIERARCHY and GRANT options are only added for
        	// grants; a revoke names just the privilege, the object and the grantee.
        	string subObjectName = grant && !string.IsNullOrWhiteSpace(p.SubObjectName) ? "(" + p.SubObjectName + ")" : string.Empty;
            string typeCheck = p.GetScriptedType();
        	string objectName = (p.IsSchemaRequired ? StringUtils.QualifyName(scriptInfo.GetMappedSchema(p.Owner)) + "." : string.Empty) + StringUtils.QualifyName(scriptInfo.GetMappedSchema(p.ObjectName));
        	// Only grants map the grantee through the script information; revokes use the grantee
        	// as stored.
        	string grantee = p.ToPublic ? "PUBLIC" : StringUtils.QualifyName(grant ? scriptInfo.GetMappedSchema(p.Grantee) : p.Grantee);
            var options = grant ? new string[] {(p.Hierarchy ? "WITH HIERARCHY OPTION" : String.Empty), (p.Grantable ? "WITH GRANT OPTION" : String.Empty)} 
                          : null;

            string statement = privilegeType + subObjectName + " ON " + typeCheck + " " + objectName + " "
                               + (grant ? "TO" : "FROM") + " " + grantee + " " + (options != null ? options[0] : null) + " " + (options != null ? options[1] : null);
        	// Absent options leave runs of spaces and a trailing space, so "SELECT ON T X TO Y  "
        	// becomes "SELECT ON T X TO Y" before the semicolon is added.
        	statement = Regex.Replace(statement, "[ ]{2,}", " ").Trim(); // regex to remove "duplicated" whitespace
            statement += ";";
            return statement;
        }
    }
}
