/*
 * Turns the text of a type source file into a type object in the schema-compare database.
 * ParseAndConvert parses the text with PLSQLObjectParser, and Convert remaps the schema and stores
 * the remapped specification text in the database text store, plus the body text when one was
 * parsed.
 */
using System;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	class ParsedTypeConverter
    {
        private readonly ICreateTypeStatement m_Statement;

        public ParsedTypeConverter(ICreateTypeStatement statement)
        {
            m_Statement = statement;
        }

        public IType Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database)
        {
            var pkg = new DatabaseObjects.Type(schemaRemapper.GetRemappedSchema(m_Statement.Schema), m_Statement.Name, database)
                              {
                                  Valid = true,
                                  TextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
                                  Editionable = m_Statement.Editionable,
                                  CCFlags = m_Statement.CCFlags
                              };
            // A type file may carry no body, and BodyTextID is then left unset rather than
            // pointing at empty text.
            if (m_Statement.BodyText != null)
            {
                pkg.BodyTextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.BodyText));
            }

            return pkg;
        }

        public static IType ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            // This is a global option read from SchemaObject.Options, so its value at parse time
            // decides how the parser treats target schema names.
            var excludeTargetSchemaName = SchemaObject.Options[Option.ExcludeTargetSchemaName];
            var statement = PLSQLObjectParser.ParseType(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, excludeTargetSchemaName);

            var converter = new ParsedTypeConverter(statement);

            return converter.Convert(schemaRemapper, database);
        }
    }
}
