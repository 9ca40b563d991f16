/*
 * Builds a trigger object for the schema-compare database from the text of one trigger source
 * file. ParseAndConvert parses the text with PLSQLObjectParser, and Convert then does four things:
 * it remaps the trigger's schema and its base object's schema through the folder schema mapper,
 * resolves the base object name against tables and synonyms already in the database, works out the
 * base object type, and stores the remapped source in the database text store. The lookups read
 * database.Tables, Synonyms, PublicSynonyms and Views, so the result depends on which objects were
 * loaded before this call.
 */
using System;
using System.Linq;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	class ParsedTriggerConverter
    {
        private readonly ICreateTriggerStatement m_Statement;

        public ParsedTriggerConverter(ICreateTriggerStatement statement)
        {
            m_Statement = statement;
        }

        public ITrigger Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database)
        {
            // The schema is remapped once and reused for both the name lookup and the
            // BaseObjectSchema property, so the two agree.
            var remappedBaseObjectSchema = schemaRemapper.GetRemappedSchema(m_Statement.BaseObjectSchema);

            // Every trigger built here is marked Valid, and the last constructor argument is
            // passed as null.
            return new Trigger(schemaRemapper.GetRemappedSchema(m_Statement.Schema), m_Statement.Name, database, null)
                       {
                           Valid = true,
                           Enabled = m_Statement.Enabled,
                           Editionable = m_Statement.Editionable,
                           BaseObjectName = GetBaseObjectName(database, m_Statement.BaseObjectName, remappedBaseObjectSchema),
                           BaseObjectSchema = remappedBaseObjectSchema,
                           BaseObjectType = FindBaseObjectType(schemaRemapper, database),
                           TextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
                           CCFlags = m_Statement.CCFlags
                       };
        }

        /// <summary>
        /// The type the parser found is used when present; otherwise the type is inferred from
        /// loaded objects. Example: a trigger on HR.EMP_SYN, a private synonym targeting EMPLOYEES,
        /// resolves to the name EMPLOYEES in schema HR, and if HR.EMPLOYEES is in Tables the result
        /// is TABLE. Tables are checked before Views, and a name that matches neither yields null.
        /// </summary>
        private string FindBaseObjectType(IFolderSchemaMapper schemaMapper, SchemaCompareDatabase database)
        {
            if (m_Statement.BaseObjectType != null)
                return m_Statement.BaseObjectType;

            var baseObjectSchema = schemaMapper.GetRemappedSchema(m_Statement.BaseObjectSchema);
            var baseObjectName = GetBaseObjectName(database, m_Statement.BaseObjectName, baseObjectSchema);

            if (database.Tables.Contains(baseObjectSchema, baseObjectName))
                return "TABLE";
            if (database.Views.Contains(baseObjectSchema, baseObjectName))
                return "VIEW";

            return null;
        }

        public static ITrigger ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            // The mapper's current default schema, the caller's default name and the database
            // version are passed to the parser along with the file text, and the parsed statement
            // is then converted against the same database.
            var statement = PLSQLObjectParser.ParseTrigger(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, database.DatabaseVersion);

            var converter = new ParsedTriggerConverter(statement);

            return converter.Convert(schemaRemapper, database);
        }

        //the idea is to check whether the object name is an existing object's synonym
        //if we didn't find any object with given name as it's name or synonim, then we return given name
        private static string GetBaseObjectName(SchemaCompareDatabase database, string baseObjectName, string baseObjectSchema)
        {
            //search in Table objects
            var existTable = database.Tables.FirstOrDefault(x => IsExistObjectWithSameNameAndScheme(x.Name, x.Schema, baseObjectName, baseObjectSchema));
            // A table match returns at once, so a synonym with the same schema and name is never
            // consulted. Only the target name is taken from a synonym; Convert keeps the remapped
            // base schema either way.
            if (existTable != null)
            {
                return baseObjectName;
            }
            //search in Synonym objects
            var existSynonym = database.Synonyms.FirstOrDefault(x => IsExistObjectWithSameNameAndScheme(x.Name, x.Schema, baseObjectName, baseObjectSchema))?.TargetName;
            if (existSynonym != null)
            {
                return existSynonym;
            }
            //search in PublicSynonim objects
            var existPublicSynonym = database.PublicSynonyms.FirstOrDefault(x => IsExistObjectWithSameNameAndScheme(x.Name, x.Schema, baseObjectName, baseObjectSchema))?.TargetName;
            if (existPublicSynonym != null)
            {
                return existPublicSynonym;
            }

            //if there are not objects with same name
            return baseObjectName;
        }

        /// <summary>
        /// Both the name and the schema must match through StringUtils.CompareStrings, and its
        /// comparison rules apply to each.
        /// </summary>
        private static bool IsExistObjectWithSameNameAndScheme(string objName, string objSchema, string baseObjectName, string baseObjectSchema) 
            => StringUtils.CompareStrings(objName, baseObjectName) && StringUtils.CompareStrings(objSchema, baseObjectSchema);
	}
}
