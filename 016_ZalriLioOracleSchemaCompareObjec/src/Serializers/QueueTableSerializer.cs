/*
 * Converts queue tables to and from XML, including their segment storage. The storage is written
 * as a nested storage element by the serializer that SerializerFactory returns for
 * ISegmentStorage, and read back by the matching deserializer with the queue table as parent.
 * ReadObject registers the table's id in the DeserializerState before reading children, so the
 * table is known under that id while the nested storage is read; it then marks the table
 * processed. Integers are written with the invariant culture and booleans in lowercase, the forms
 * the XPathNavigator value readers parse.
 */
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.Serializers
{
    [Serializer(typeof(IQueueTable))]
    [Deserializer(typeof(IQueueTable), typeof(ILiveDatabase))]
    internal sealed class QueueTableSerializer : ISerializer<IQueueTable>, IDeserializer<IQueueTable, ILiveDatabase>
    {
        public IQueueTable ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // The cloned navigator lets the header be read without moving n off the queue table
            // element; the third header value is discarded.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out var schema, out var name, out var _, out var id);
            QueueTable qt = new QueueTable(schema, name, parent);
            // Registered before the children, including the nested storage, are read.
            state.AddObjectID(id, qt);
            DatabaseSerializer.ReadElementChildrenList(n, qt, ProcessQueueTableElement, state, filteringDataSource);
            state.ObjectProcessed();
            return qt;
        }

        public void WriteObject(XmlWriter writer, IQueueTable qt, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, (ISchemaObject)qt, 1u, state.GetObjectID((ISchemaObject)qt));
            writer.WriteElementString("payloadType", qt.PayloadType);
            // The payload type name and schema are optional; when the elements are absent, the
            // properties keep their defaults on read.
            if (qt.PayloadTypeName != null)
            {
                XmlUtils.WriteElementString(writer, "payloadTypeName", qt.PayloadTypeName);
            }
            if (qt.PayloadTypeSchema != null)
            {
                XmlUtils.WriteElementString(writer, "payloadTypeSchema", qt.PayloadTypeSchema);
            }
            // Both sort keys are written by enum name and parsed back with
            // EnumUtils.ParseEnumValue.
            writer.WriteElementString("sortKey1", qt.SortKey1.ToString());
            writer.WriteElementString("sortKey2", qt.SortKey2.ToString());
            // Lowercased so the text is "true" or "false", which ValueAsBoolean accepts.
            writer.WriteElementString("multipleConsumers", qt.MultipleConsumers.ToString().ToLower());
            // The invariant culture keeps the digits free of culture-specific signs, matching the
            // culture-independent ValueAsInt on read.
            writer.WriteElementString("transactionalGrouping", qt.TransactionalGrouping.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("primaryInstance", qt.PrimaryInstance.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("secondaryInstance", qt.SecondaryInstance.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("compatibleString", qt.CompatibleString);
            writer.WriteElementString("secure", qt.Secure.ToString().ToLower());
            if (qt.Comment != null)
            {
                XmlUtils.WriteString(writer, "comment", qt.Comment);
            }
            // The storage serializer writes inside the element opened here, which gives
            // ProcessQueueTableElement the storage element it dispatches on.
            writer.WriteStartElement("storage");
            SerializerFactory.GetSerializer<ISegmentStorage>().WriteObject(writer, qt.Storage, state);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Called once per child element; names not listed are ignored.
        /// </summary>
        private static void ProcessQueueTableElement(XPathNavigator n, QueueTable qt, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "payloadType":
                    qt.PayloadType = n.Value;
                    break;
                case "payloadTypeName":
                    qt.PayloadTypeName = n.Value;
                    break;
                case "payloadTypeSchema":
                    qt.PayloadTypeSchema = n.Value;
                    break;
                case "sortKey1":
                    qt.SortKey1 = EnumUtils.ParseEnumValue<QueueTableSortKey>(n.Value);
                    break;
                case "sortKey2":
                    // An empty sortKey2 element is skipped, leaving SortKey2 at its prior value
                    // instead of being parsed.
                    if (n.Value != "")
                    {
                        qt.SortKey2 = EnumUtils.ParseEnumValue<QueueTableSortKey>(n.Value);
                    }
                    break;
                case "multipleConsumers":
                    qt.MultipleConsumers = n.ValueAsBoolean;
                    break;
                case "transactionalGrouping":
                    // ValueAsInt throws a FormatException on text that is not an integer.
                    qt.TransactionalGrouping = n.ValueAsInt;
                    break;
                case "comment":
                    qt.Comment = XmlUtils.ReadString(n);
                    break;
                case "primaryInstance":
                    qt.PrimaryInstance = n.ValueAsInt;
                    break;
                case "secondaryInstance":
                    qt.SecondaryInstance = n.ValueAsInt;
                    break;
                case "compatibleString":
                    qt.CompatibleString = n.Value;
                    break;
                case "secure":
                    qt.Secure = n.ValueAsBoolean;
                    break;
                case "storage":
                    {
                        // The deserializer gets n positioned on the storage element, the queue
                        // table as parent, and the same state and filtering data source.
                        IDeserializer<ISegmentStorage, IQueueTable> deserializer = SerializerFactory.GetDeserializer<ISegmentStorage, IQueueTable>();
                        qt.Storage = deserializer.ReadObject(n, qt, state, filteringDataSource);
                        break;
                    }
            }
        }
    }
}
