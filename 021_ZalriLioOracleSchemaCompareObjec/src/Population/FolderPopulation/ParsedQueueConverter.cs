/*
 * Converts a parsed Advanced Queuing create-queue statement into a queue object. ParseAndConvert
 * parses the file using the mapper's default schema and the default name. Convert remaps the
 * owning schema and links the queue to a queue table already held in the database. For that link
 * to be set, the queue table must have been added to the database first.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.DBMS;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using QType = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.QueueType;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedQueueConverter
	{
		private readonly ICreateQueueStatement m_Statement;
		private SchemaCompareDatabase m_Database;

		public ParsedQueueConverter(ICreateQueueStatement statement)
		{
			m_Statement = statement;
		}

		public IQueue Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
		{
			m_Database = database;

			var parsedQueue = new Queue(schemaRemapper.GetRemappedSchema(m_Statement.Schema), m_Statement.Name, database);

			var remappedSchemaQt = schemaRemapper.GetRemappedSchema(m_Statement.SchemaQt);
			IQueueTable queueTable;
			// The lookup uses the remapped queue-table schema and the queue-table name. If no
			// match exists, the queue is returned without a queue table instead of failing.
			if (database.QueueTables.TryGetValue(remappedSchemaQt, m_Statement.NameQt, out queueTable))
			{
				parsedQueue.QueueTable = queueTable;
			}

			// The cast maps the parser's queue type to the object model's QType by numeric value.
			parsedQueue.QueueType = (QType)m_Statement.QueueType;

			parsedQueue.MaxRetries = m_Statement.MaxRetries;
			parsedQueue.RetryDelay = m_Statement.RetryDelay;
			parsedQueue.Retention = m_Statement.Retention;

			// An empty comment becomes null, so a missing comment and an empty one are stored the
			// same way.
			parsedQueue.Comment = (m_Statement.Comment == "") ? null : m_Statement.Comment;

			return parsedQueue;
		}

		public static IQueue ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
		{
			var parsedQueueConverter = new ParsedQueueConverter(AdvancedQueuingParser.ParseQueue(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName));
			return parsedQueueConverter.Convert(schemaRemapper, database, fileContents);
		}
	}
}
