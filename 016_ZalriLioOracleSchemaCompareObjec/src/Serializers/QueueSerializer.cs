/*
 * Converts queues to and from XML. A queue refers to its queue table by schema and name rather
 * than nesting it. ReadObject fills a Queue plus a helper that keeps the table name and schema,
 * then adds a MatchQueueAction to the DeserializerState's post-process actions. When that action
 * runs against the database, it looks the table up among the database's queue tables and links it
 * to the queue. WriteObject writes the table reference followed by the queue's settings as child
 * elements.
 */
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.Serializers
{
    [Serializer(typeof(IQueue))]
    [Deserializer(typeof(IQueue), typeof(ILiveDatabase))]
    internal sealed class QueueSerializer : ISerializer<IQueue>, IDeserializer<IQueue, ILiveDatabase>
    {
        public IQueue ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out var schema, out var name, out var _, out var id);
            Queue queueObject = new Queue(schema, name, parent);
            // The helper carries the queue together with the two table strings, which have no
            // property on Queue; the table is linked later, not here.
            QueuePopulationHelper queueHelper = new QueuePopulationHelper(queueObject);
            DatabaseSerializer.ReadElementChildrenList(n, queueHelper, ProcessQueueElement, state, filteringDataSource);
            // The action captures the strings as they stand after all children were read, so a
            // missing element passes null; note the constructor takes the name before the schema.
            state.PostProcessActions.Add(new MatchQueueAction(queueObject, queueHelper.QueueTableName, queueHelper.QueueTableSchema));
            // Called after every child element is applied; the QueueTable link is assigned
            // afterwards, by MatchQueueAction.
            queueObject.MakeReadOnly();
            return queueObject;
        }

        public void WriteObject(XmlWriter writer, IQueue queue, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, (ISchemaObject)queue, 1u, state.GetObjectID((ISchemaObject)queue));
            // A queue left without a queue table object is written without the table name and
            // schema elements.
            if (queue.QueueTable?.Name != null)
            {
                XmlUtils.WriteElementString(writer, "queueTableName", queue.QueueTable.Name);
            }
            if (queue.QueueTable?.Schema != null)
            {
                XmlUtils.WriteElementString(writer, "queueTableSchema", queue.QueueTable.Schema);
            }
            // The queue type is written by enum name, and the three integers are always written as
            // plain integer text, which ValueAsInt reads back.
            writer.WriteElementString("queueType", queue.QueueType.ToString());
            writer.WriteElementString("maxRetries", queue.MaxRetries.ToString());
            writer.WriteElementString("retryDelay", queue.RetryDelay.ToString());
            writer.WriteElementString("retention", queue.Retention.ToString());
            if (queue.Comment != null)
            {
                XmlUtils.WriteString(writer, "comment", queue.Comment);
            }
        }

        /// <summary>
        /// Table name and schema go to the helper and the other settings go to the queue; names not
        /// listed are ignored.
        /// </summary>
        private static void ProcessQueueElement(XPathNavigator n, QueuePopulationHelper queueHelper, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "queueTableName":
                    queueHelper.QueueTableName = XmlUtils.ReadString(n);
                    break;
                case "queueTableSchema":
                    queueHelper.QueueTableSchema = XmlUtils.ReadString(n);
                    break;
                case "queueType":
                    queueHelper.QueueObject.QueueType = EnumUtils.ParseEnumValue<QueueType>(n.Value);
                    break;
                case "maxRetries":
                    queueHelper.QueueObject.MaxRetries = n.ValueAsInt;
                    break;
                case "retryDelay":
                    queueHelper.QueueObject.RetryDelay = n.ValueAsInt;
                    break;
                case "retention":
                    queueHelper.QueueObject.Retention = n.ValueAsInt;
                    break;
                case "comment":
                    queueHelper.QueueObject.Comment = XmlUtils.ReadString(n);
                    break;
            }
        }

        /// <summary>
        /// Holds the queue being read together with the table schema and name until
        /// MatchQueueAction can use them.
        /// </summary>
        private sealed class QueuePopulationHelper
        {
            public QueuePopulationHelper(Queue queue)
            {
                QueueObject = queue;
            }

            public Queue QueueObject { get; }

            public string QueueTableSchema { get; set; }

            public string QueueTableName { get; set; }
        }

        /// <summary>
        /// Links a queue to its queue table by schema and name once the database's queue tables are
        /// available.
        /// </summary>
        private sealed class MatchQueueAction : IPostProcessAction
        {
            private readonly Queue m_Queue;
            private readonly string m_QueueTableSchema;
            private readonly string m_QueueTableName;

            /// <summary>
            /// Parameters arrive as name then schema; DoAction passes them to the lookup as schema
            /// then name.
            /// </summary>
            public MatchQueueAction(Queue queue, string queueTableName, string queueTableSchema)
            {
                m_Queue = queue;
                m_QueueTableName = queueTableName;
                m_QueueTableSchema = queueTableSchema;
            }

            public void DoAction(ILiveDatabase database)
            {
                // The database must also be an ISchemaCompareDatabase or the cast throws; if no
                // queue table matches, QueueTable is left untouched.
                if (((ISchemaCompareDatabase)database).QueueTables.TryGetValue(m_QueueTableSchema, m_QueueTableName, out IQueueTable queueTable))
                {
                    m_Queue.QueueTable = queueTable;
                }
            }
        }
    }
}
