/*
 * Converts a parsed CREATE SEQUENCE statement into a sequence object. ParseAndConvert parses the
 * file with SqlParser. Convert takes the schema from the sequence's qualified name, remaps it, and
 * copies the cache, increment, bounds and flag options.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedSequenceConverter
	{
		private readonly ICreateSequenceStatement m_Statement;

		public ParsedSequenceConverter(ICreateSequenceStatement statement)
		{
			m_Statement = statement;
		}

		public ISequence Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
		{
			var parsedSequence = new Sequence(schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema), m_Statement.Name.Name, database)
			{
				CacheSize = m_Statement.CacheSize,
				IncrementBy = m_Statement.IncrementBy,
				MinValue = m_Statement.MinValue,
				MaxValue = m_Statement.MaxValue,
				LastNumber = m_Statement.StartWith,
				Cycle = m_Statement.Cycle,
				Order = m_Statement.Order,
				Keep = m_Statement.Keep,
				Session = m_Statement.Session,
			};

			return parsedSequence;
		}

		public static ISequence ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
		{
			var parsedConstraintConverter = new ParsedSequenceConverter(new SqlParser().ParseSequence(fileContents));
			return parsedConstraintConverter.Convert(schemaRemapper, database, fileContents);
		}
	}
}
