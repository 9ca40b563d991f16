/*
 * Reads a file of program unit privilege grants, adds them to the database's program unit
 * privilege collection for their owner, and returns that shared collection.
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
	class ParsedUserProgUnitPrivilegesConverter
    {
        private readonly IEnumerable<ICreateUserProgUnitPrivileges> m_Statement;

        /// <summary>
        /// The constructor is private, so instances come only from ParseAndConvert.
        /// </summary>
        private ParsedUserProgUnitPrivilegesConverter(IEnumerable<ICreateUserProgUnitPrivileges> statement)
        {
            m_Statement = statement;
        }

        public IPrivCollection<IProgUnitPrivilege> Convert(SchemaCompareDatabase database, string sourceFile)
        {
            // Single requires every parsed grant to share one owner; an empty result or several
            // owners throws InvalidOperationException.
            var grantee = m_Statement.GroupBy(a => a.Owner).Single();

            var user = grantee.Key;
            var privileges = database.UserPrivileges.GetOrCreateProgUnitPrivilege(user, database);

            foreach (var priv in grantee)
            {
                var ObjectType = priv.Role;
                // SKE parses the type string into a ProgUnitPrivilegeType. The privilege is added
                // to the collection from GetOrCreateProgUnitPrivilege, so it joins any privileges
                // already held for this user.
                var Target = SKE<ProgUnitPrivilegeType>.GetTypeFromString(priv.ObjectType);
                var Name = priv.ObjectName;
                var privilege = new ProgUnitPrivilege(ObjectType, user, Name, Target);
                privileges.Add(privilege);
            }
            return privileges;
        }

        public static IPrivCollection<IProgUnitPrivilege> ParseAndConvert(string fileContents, SchemaCompareDatabase database)
        {
            var sqlParser = new SqlParser();

            var statement = sqlParser.ParseUserProgUnitPrivileges(fileContents);

            var converter = new ParsedUserProgUnitPrivilegesConverter(statement);

            return converter.Convert(database, fileContents);
        }
	}

}
