/*
 * Converts a parsed CREATE SYNONYM statement into a private synonym object, mirroring the public
 * synonym converter. Convert throws when the statement is public. The synonym keeps the remapped
 * schema from its own qualified name. Its database link is resolved against the whole file
 * contents that ParseAndConvert passes in.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedSynonymConverter
	{
		private readonly ICreateSynonym m_Statement;

		public ParsedSynonymConverter(ICreateSynonym statement)
		{
			m_Statement = statement;
		}

		public ISynonym Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
		{
			var definedTargetSchema = m_Statement.Target.Schema;
			// The public branch is evaluated before the check below throws, so only the
			// name-schema branch ever reaches a built synonym.
			var newSchema = m_Statement.IsPublic
				? schemaRemapper.GetRemappedSchema(definedTargetSchema)
				: schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema);

			if (m_Statement.IsPublic)
			{
				throw new Exception("Public synonym found with non-public synonyms");
			}

			var parsedSynonym = new Synonym(newSchema, m_Statement.Name.Name, database)
			{
				TargetSchema = definedTargetSchema != null ? schemaRemapper.GetRemappedSchema(definedTargetSchema) : schemaRemapper.CurrentDefaultSchema,
				TargetName = m_Statement.Target.Name,
				Editionable = m_Statement.IsEditionable,
				DatabaseLink = m_Statement.GetDbLink(sourceFile)
			};

			return parsedSynonym;
		}

		public static ISynonym ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
		{
			var parsedConstraintConverter = new ParsedSynonymConverter(new SqlParser().ParseSynonym(fileContents));
			return parsedConstraintConverter.Convert(schemaRemapper, database, fileContents);
		}
	}
}
