/*
 * Reads a file of system privilege grants, merges them into the system privilege collection the
 * database keeps for the grantee, skipping privileges already present, and returns that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	class ParsedUserSystemPrivilegesConverter
    {
        private readonly IEnumerable<ICreateUserSystemPrivileges> m_Statement;

        private ParsedUserSystemPrivilegesConverter(IEnumerable<ICreateUserSystemPrivileges> statement)
        {
            m_Statement = statement;
        }

        public IPrivCollection<ISystemPrivilege> Convert(SchemaCompareDatabase database, string sourceFile)
        {
            // Privilege(sourceFile) is given the whole file text. Single requires exactly one
            // grantee across the file, and none or several throw InvalidOperationException.
            var grantee = m_Statement.Select(a => new {a.Grantee, Privilege = a.Privilege(sourceFile), a.AdminOption, a.Common}).GroupBy(a => a.Grantee).Single();
            var user = grantee.Key;
            var privileges = database.UserPrivileges.GetOrCreateSystemPrivilege(user, database);
            foreach (var priv in grantee)
            {
                var Privilege = priv.Privilege;
                var AdminOption = priv.AdminOption;
                var Common = priv.Common;
                var privType = SKE<SystemPrivilegeType>.GetTypeFromString(Privilege);
                // Existing entries of type Error are matched by their raw UnknownPrivilegeType
                // text, and all others by parsed type. Example: two CREATE TABLE grants in one
                // file add one privilege, while two different unrecognised names are both added.
                if (!privileges.Privileges.Any(a => a.PrivilegeType == SystemPrivilegeType.Error ? a.UnknownPrivilegeType == Privilege : a.PrivilegeType == privType))
                {
                    var privilege = new SystemPrivilege(user, Privilege, AdminOption, Common);
                    privileges.Add(privilege);
                }
            }
            return privileges;
        }

        public static IPrivCollection<ISystemPrivilege> ParseAndConvert(string fileContents, SchemaCompareDatabase database)
        {
            var sqlParser = new SqlParser();

            var statement = sqlParser.ParseUserSystemPrivileges(fileContents);

            var converter = new ParsedUserSystemPrivilegesConverter(statement);

            return converter.Convert(database, fileContents);
        }
	}

}
