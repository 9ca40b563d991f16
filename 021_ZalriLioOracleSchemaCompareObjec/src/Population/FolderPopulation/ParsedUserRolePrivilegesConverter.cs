/*
 * Reads a file of role grants, appends them to the role privilege collection the database keeps
 * for the grantee, and returns that collection.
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
	class ParsedUserRolePrivilegesConverter
    {
        private readonly IEnumerable<ICreateUserRolePrivileges> m_Statement;

        private ParsedUserRolePrivilegesConverter(IEnumerable<ICreateUserRolePrivileges> statement)
        {
            m_Statement = statement;
        }

        public IPrivCollection<IRolePrivilege> Convert(SchemaCompareDatabase database, string sourceFile)
        {
            // Each grant is projected to its grantee, role, admin option and common flag. Single
            // then demands exactly one grantee and throws InvalidOperationException for an empty
            // file or for several grantees.
            var grantee = m_Statement.Select(a => new {a.Grantee, a.Role, a.AdminOption, a.Common}).GroupBy(a => a.Grantee).Single();
            var user = grantee.Key;
            var privileges = database.UserPrivileges.GetOrCreateRolePrivilege(user, database);
            foreach (var priv in grantee)
            {
                var Name = priv.Role;
                var AdminOption = priv.AdminOption;
                var Common = priv.Common;
                // Every grant is added as read, and the final constructor flag is always false.
                // The collection comes from GetOrCreateRolePrivilege, so it may already hold
                // grants loaded earlier for this user.
                var privilege = new RolePrivilege(user, Name, AdminOption, Common, false);
                privileges.Add(privilege);
            }
            return privileges;
        }

        public static IPrivCollection<IRolePrivilege> ParseAndConvert(string fileContents, SchemaCompareDatabase database)
        {
            var sqlParser = new SqlParser();

            var statement = sqlParser.ParseUserRolePrivileges(fileContents);

            var converter = new ParsedUserRolePrivilegesConverter(statement);

            return converter.Convert(database, fileContents);
        }
	}
}
