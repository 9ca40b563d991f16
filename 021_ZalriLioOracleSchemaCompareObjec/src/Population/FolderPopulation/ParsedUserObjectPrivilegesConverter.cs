/*
 * Converts a file of object grants into per-object privilege containers in the database.
 * ParseAndConvert parses the grants eagerly, but Convert is an iterator: privileges are built and
 * database.UserObjectPrivileges is changed only as the caller enumerates the result, and again on
 * each enumeration. Grants are built with ObjectPrivilege.Factory, entries of Inner target type
 * are dropped, and the rest are grouped by object name under the mapper's current default schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	class ParsedUserObjectPrivilegesConverter
    {
        private readonly IEnumerable<ICreateUserObjectPrivileges> m_Statement;

        public ParsedUserObjectPrivilegesConverter(IEnumerable<ICreateUserObjectPrivileges> statement)
        {
            m_Statement = statement;
        }

        /// <summary>
        /// Returns the keys of the schema entries flagged true, or null when the database has no
        /// schema collection.
        /// </summary>
        private IList<string> GetSchemas(ICollection<KeyValuePair<string, bool>> schemas)
        {
            if (schemas == null)
            {
                return null;
            }

            return schemas.Where(s => s.Value).Select(schema => schema.Key).ToList();
        }

        public IEnumerable<IUserObjectPrivileges> Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
        {
            var Schema = schemaRemapper.CurrentDefaultSchema;

            // Empty SubObjects text becomes null. SingleOrDefault yields null when no grant
            // survives the filter, and it throws InvalidOperationException when the grants span
            // more than one schema.
            var byObjectName = m_Statement.Select(a => ObjectPrivilege.Factory(
                a.Grantee,
                a.Owner,
                a.Target,
                string.IsNullOrEmpty(a.SubObjects) ? null : a.SubObjects,
                a.Grantable,
                a.Hierarchy,
                a.Privilege(sourceFile),
                a.ObjPrivGroup,
                schemaRemapper.CurrentDefaultSchema,
				null,
                null,
                GetSchemas(database.Schemas)))
                .Where(a => a.PrivilegeTargetType != EOPrType.Inner)
                .GroupBy(a => new { a.Schema }).SingleOrDefault()
                ?.GroupBy(a => new { a.ObjectName });

            if (byObjectName is null) yield break;

            foreach (var objectPrivileges in byObjectName)
            {
                var ObjectName = objectPrivileges.Key.ObjectName;

                IUserObjectPrivileges userObjectPrivileges;

                // An existing container for this schema and object is reused, so grants from
                // several files accumulate; a new one is created and registered only when none
                // exists.
                if (!database.UserObjectPrivileges.TryGetValue(Schema, ObjectName, out userObjectPrivileges))
                {
                    userObjectPrivileges = new UserObjectPrivileges(Schema, ObjectName, database);
                    database.UserObjectPrivileges.Add(userObjectPrivileges);
                }

                foreach (var objectPrivilege in objectPrivileges)
                    userObjectPrivileges.TryAddPrivilege(objectPrivilege);

                yield return userObjectPrivileges;
            }
        }
        
        public static IEnumerable<IUserObjectPrivileges> ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
        {
            var sqlParser = new SqlParser();

            var statement = sqlParser.ParseUserObjectPrivileges(fileContents);

            var converter = new ParsedUserObjectPrivilegesConverter(statement);

            return converter.Convert(schemaRemapper, database, fileContents);
        }
	}
}
