/*
 * Converts a parsed CREATE SYNONYM statement into a public synonym object. ParseAndConvert parses
 * the file with SqlParser and passes the whole file contents as the source for the database-link
 * lookup. Convert throws unless the statement is public, so this converter accepts only public
 * synonyms.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedPublicSynonymConverter
	{
		private readonly ICreateSynonym m_Statement;

		public ParsedPublicSynonymConverter(ICreateSynonym statement)
		{
			m_Statement = statement;
		}

		public IPublicSynonym Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
		{
			var definedTargetSchema = m_Statement.Target.Schema;
			// For a public synonym, the owning schema is the remapped schema of the target rather
			// than of the synonym name.
			var newSchema = m_Statement.IsPublic
				? schemaRemapper.GetRemappedSchema(definedTargetSchema)
				: schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema);


			if (!m_Statement.IsPublic)
			{
				// A private synonym stops the conversion here, after the schema has been computed
				// but before any object is built.
				throw new Exception("Non public synonym found with public synonyms");
			}

			var dbLink = m_Statement.GetDbLink(sourceFile);
			var parsedSynonym = new PublicSynonym(newSchema, m_Statement.Name.Name, database)
			{
				TargetSchema = definedTargetSchema != null ? schemaRemapper.GetRemappedSchema(definedTargetSchema) : schemaRemapper.CurrentDefaultSchema,
				TargetName = m_Statement.Target.Name,
				DatabaseLink = dbLink,
				Editionable = m_Statement.IsEditionable
			};

			return parsedSynonym;
		}

		public static IPublicSynonym ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
		{
			var parsedConstraintConverter = new ParsedPublicSynonymConverter(new SqlParser().ParseSynonym(fileContents));
			return parsedConstraintConverter.Convert(schemaRemapper, database, fileContents);
		}
	}
}
