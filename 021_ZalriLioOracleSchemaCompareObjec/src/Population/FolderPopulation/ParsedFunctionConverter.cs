/*
 * Builds a function object from a parsed CREATE FUNCTION statement. ParseAndConvert parses the
 * file text with the remapper's current default schema and the given default name, then Convert
 * finishes the object. Convert remaps the schema, falls back to the default name when the
 * statement has none, and stores the remapped source text in the database's text store, keeping
 * only the returned text ID.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedFunctionConverter
    {
        private readonly ICreateFunctionStatement m_Statement;

        public ParsedFunctionConverter(ICreateFunctionStatement statement)
        {
            m_Statement = statement;
        }

        /// <summary>
        /// Every converted function is marked Valid and carries Editionable and CCFlags from the
        /// statement.
        /// </summary>
        public IFunction Convert(IFolderSchemaMapper schemaRemapper, string defaultName, SchemaCompareDatabase database)
        {
            var schemaName = schemaRemapper.GetRemappedSchema(m_Statement.Schema);
            var functionName = string.IsNullOrWhiteSpace(m_Statement.Name) ? defaultName : m_Statement.Name;

            return new Function(schemaName, functionName, database)
            {
                Valid = true,
                TextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
                Editionable = m_Statement.Editionable,
                CCFlags = m_Statement.CCFlags
            };
        }

        public static IFunction ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            // The global ExcludeTargetSchemaName option is read on each call and passed to the
            // parser.
            bool excludeTargetSchemaName = SchemaObject.Options[Option.ExcludeTargetSchemaName];
            var statement = PLSQLObjectParser.ParseFunction(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, excludeTargetSchemaName);

            var converter = new ParsedFunctionConverter(statement);
            return converter.Convert(schemaRemapper, defaultName, database);
        }

    }
}
