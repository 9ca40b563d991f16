/*
 * Parses a package specification file and creates the matching Package in a SchemaCompareDatabase.
 * ParseAndConvert parses the text with the mapper's current default schema, the given default name
 * and a value taken from the shared schema object options. It then passes the statement and
 * default name to Convert. Convert remaps the schema and the object text, stores the text in the
 * database's TextStore and keeps only its ID on the package.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using IParsedCreatePackageStatement = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.ICreatePackageStatement;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedPackageConverter
    {
        private readonly IParsedCreatePackageStatement m_Statement;

        public ParsedPackageConverter(IParsedCreatePackageStatement statement)
        {
            m_Statement = statement;
        }

        public IPackage Convert(IFolderSchemaMapper schemaRemapper, string defaultName, SchemaCompareDatabase database)
        {
            var mappedSchemaName = schemaRemapper.GetRemappedSchema(m_Statement.Schema);
            // A null, empty or whitespace-only parsed name falls back to defaultName. Example: a
            // parsed name of "   " with defaultName "PKG" gives a package named "PKG".
            var mappedName = string.IsNullOrWhiteSpace(m_Statement.Name)
                                 ? defaultName
                                 : m_Statement.Name;
            var package = new Package(mappedSchemaName, mappedName, database)
            {
                Valid = true,
                TextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
                Editionable = m_Statement.Editionable,
                CCFlags = m_Statement.CCFlags
            };
            
            return package;
        }

        public static IPackage ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            var settings = ObjectModel.DatabaseObjects.SchemaObject.Options;
            // The value of ExcludeTargetSchemaName is handed to the parser as qualifySchemaName.
            var qualifySchemaName = settings[ObjectModel.Option.ExcludeTargetSchemaName];
            var statement = PLSQLObjectParser.ParsePackage(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, qualifySchemaName);
            var converter = new ParsedPackageConverter(statement);
            // defaultName is passed to both the parser and Convert, so Convert can still fall back
            // to it if the parsed name is blank.
            return converter.Convert(schemaRemapper, defaultName, database);
        }
    }
}
