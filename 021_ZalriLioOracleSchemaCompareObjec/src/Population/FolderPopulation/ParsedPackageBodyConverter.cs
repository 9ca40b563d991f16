/*
 * Parses a package body file and creates the matching PackageBody in a SchemaCompareDatabase.
 * ParseAndConvert parses the text with the mapper's current default schema, the given default name
 * and a value read from the shared schema object options. It then passes the statement to Convert.
 * Convert remaps the schema and the object text, stores the text in the database's TextStore and
 * keeps only the returned text ID.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedPackageBodyConverter
    {
        private readonly ICreatePackageStatement m_Statement;

        public ParsedPackageBodyConverter(ICreatePackageStatement statement)
        {
            m_Statement = statement;
        }

        public IPackageBody Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database)
        {
            // The body's name is taken from the statement unchanged, with no fallback to the
            // default name.
            var packageBody = new PackageBody(schemaRemapper.GetRemappedSchema(m_Statement.Schema), m_Statement.Name, database)
            {
                Valid = true,
                TextID =
                    database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
                Editionable = m_Statement.Editionable,
                CCFlags = m_Statement.CCFlags
            };

            return packageBody;
        }

        public static IPackageBody ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            // The option ExcludeTargetSchemaName is read from the global options and passed to the
            // parser as qualifySchemaName.
            var settings = ObjectModel.DatabaseObjects.SchemaObject.Options;
            var qualifySchemaName = settings[ObjectModel.Option.ExcludeTargetSchemaName];
            var statement = PLSQLObjectParser.ParsePackageBody(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, qualifySchemaName);
            var converter = new ParsedPackageBodyConverter(statement);
            return converter.Convert(schemaRemapper, database);
        }
    }
}
