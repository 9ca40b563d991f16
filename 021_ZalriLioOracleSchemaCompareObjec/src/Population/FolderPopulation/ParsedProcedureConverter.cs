/*
 * Builds a procedure object for a schema-compare database from a parsed CREATE PROCEDURE statement
 * read from a folder file. ParseAndConvert parses the file text with the PL/SQL parser. It passes
 * the mapper's current default schema, the default name and the exclude-target-schema option.
 * Convert then remaps the schema and the source text, and stores that text in the database's text
 * store.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedProcedureConverter
	{
		private readonly ICreateProcedureStatement m_Statement;

		public ParsedProcedureConverter(ICreateProcedureStatement statement)
		{
			m_Statement = statement;
		}

		public IProcedure Convert(IFolderSchemaMapper schemaRemapper, string defaultName, SchemaCompareDatabase database)
		{
			string newSchema = schemaRemapper.GetRemappedSchema(m_Statement.Schema);
			// A blank or whitespace-only parsed name falls back to the caller's defaultName.
			string newName = (string.IsNullOrWhiteSpace(m_Statement.Name) ? defaultName : m_Statement.Name);

			var procedure = new Procedure(newSchema, newName, database)
			{
				Valid = true,
				TextID = database.TextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Text)),
				Editionable = m_Statement.Editionable,
				CCFlags = m_Statement.CCFlags
			};

			return procedure;
		}

		public static IProcedure ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
		{
			bool excludeTargetSchemaName = SchemaObject.Options[Option.ExcludeTargetSchemaName];
			var parsedProcedureConverter = new ParsedProcedureConverter(PLSQLObjectParser.ParseProcedure(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, excludeTargetSchemaName));
			return parsedProcedureConverter.Convert(schemaRemapper, defaultName, database);
		}
	}
}
