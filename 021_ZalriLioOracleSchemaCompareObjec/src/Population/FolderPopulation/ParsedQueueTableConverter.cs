/*
 * Converts a parsed create-queue-table statement into a queue table object, including its segment
 * storage. ParseAndConvert asks the parser for the storage clause only when any storage option is
 * set. Convert copies payload, sort keys, consumer, grouping and instance settings. The storage
 * clause is wrapped in a one-column CREATE TABLE and run through the table converter, and that
 * table's storage is then copied. Convert sets the database field before the storage step because
 * ParseAndConvertStorageClause reads it.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.DBMS;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedQueueTableConverter
    {
        private readonly ICreateQueueTableStatement m_Statement;
        private SchemaCompareDatabase m_Database;

        /// <summary>
        /// Template for a minimal table statement; {0} receives the queue table's storage clause so
        /// the table parser can read it.
        /// </summary>
        private const string CreateQueueTableForStorage = "CREATE TABLE QTAB(Q_NAME VARCHAR2(128 BYTE)) {0};";

        public ParsedQueueTableConverter(ICreateQueueTableStatement statement)
        {
            m_Statement = statement;
        }

        public IQueueTable Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
        {
            m_Database = database;
            var parsedQueueTable = new QueueTable(schemaRemapper.GetRemappedSchema(m_Statement.Schema), m_Statement.Name, database)
            {
                PayloadType = m_Statement.PayloadType,
            };
            // Only the exact string "RAW" sets the Raw type; any other payload leaves Type at its
            // default.
            if (m_Statement.PayloadType == "RAW")
            {
                parsedQueueTable.Type = QueueTableType.Raw;
            }
            parsedQueueTable.Storage = ParseAndConvertStorageClause(schemaRemapper);

            // The sort list is comma separated, and the first entry always sets SortKey1. For
            // example, "A,B" gives "A" to SortKey1 and "B" to SortKey2, while a single entry
            // leaves SortKey2 unset.
            var sortList = m_Statement.SortList.Split(',');
            parsedQueueTable.SortKey1 = ZalriLio.Oracle.Utils.EnumUtils.ParseEnumValue<QueueTableSortKey>(sortList[0]);
            if (sortList.Length == 2)
            {
                parsedQueueTable.SortKey2 = (QueueTableSortKey?)ZalriLio.Oracle.Utils.EnumUtils.ParseEnumValue<QueueTableSortKey>(sortList[1]);
            }

            parsedQueueTable.MultipleConsumers = m_Statement.MultipleConsumers;
            parsedQueueTable.TransactionalGrouping = m_Statement.TransactionalGrouping;
            parsedQueueTable.Comment = (m_Statement.Comment == "") ? null : m_Statement.Comment;
            parsedQueueTable.PrimaryInstance = m_Statement.PrimaryInstance;
            parsedQueueTable.SecondaryInstance = m_Statement.SecondaryInstance;
            parsedQueueTable.CompatibleString = m_Statement.CompatibleString;
            parsedQueueTable.Secure = m_Statement.Secure;

            return parsedQueueTable;
        }

        public static IQueueTable ParseAndConvert(IFolderSchemaMapper schemaRemapper, string defaultName, string fileContents, SchemaCompareDatabase database)
        {
            bool exportStorage = SchemaObject.Options.HasAnyStorageOption();
            var parsedQueueTableConverter = new ParsedQueueTableConverter(AdvancedQueuingParser.ParseQueueTable(fileContents, schemaRemapper.CurrentDefaultSchema, defaultName, exportStorage));
            return parsedQueueTableConverter.Convert(schemaRemapper, database, fileContents);
        }

        private ISegmentStorage ParseAndConvertStorageClause(IFolderSchemaMapper schemaRemapper)
        {
            var storageStatement = string.Format(CreateQueueTableForStorage, m_Statement.StorageClause);

            // The temporary table parsed here serves only as a carrier for the storage settings.
            var table = ParsedTableConverter.ParseAndConvert(schemaRemapper, storageStatement, m_Database);
            // A new SegmentStorage is built from the parsed table's storage, which is cast to the
            // concrete SegmentStorage type.
            return new SegmentStorage((SegmentStorage)table.Storage);
        }
    }
}
