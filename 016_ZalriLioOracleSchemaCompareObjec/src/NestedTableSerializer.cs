/*
 * Writes a table's nested-table entry as a header plus name, storageTable and nestedItem elements,
 * and reads it back into a NestedTable attached to the given Table. ReadObject passes each child
 * element to ProcessColumnElement, which copies the three known values and ignores any other
 * element name.
 */
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof (INestedTable))]
    [Deserializer(typeof (INestedTable), typeof (Table))]
    internal sealed class NestedTableSerializer : ISerializer<INestedTable>, IDeserializer<INestedTable, Table>
    {
        public void WriteObject(XmlWriter writer, INestedTable obj, SerializerState state)
        {
            // The name is written twice, once in the header and once in the name element. The
            // reader discards the header values and takes Name from the element.
            DatabaseSerializer.WriteHeaderAttributes(writer, obj.Name, 1u);

            writer.WriteElementString("name", obj.Name);
            writer.WriteElementString("storageTable", obj.StorageTable);
            writer.WriteElementString("nestedItem", obj.NestedItem);
        }

        public INestedTable ReadObject(XPathNavigator n, Table parent, DeserializerState state,
                                       IFilteringDataSource filteringDataSource)
        {
            uint objectId;
            int version;
            string ownerType;
            string connectedTo;

            // ownerType, connectedTo, version and objectId are read only to consume the header,
            // and none of them is used afterwards.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out ownerType, out connectedTo, out version,
                                                    out objectId);

            // The object is created with only its parent; all of its values come from the child
            // elements.
            var nestedTable = new NestedTable(parent);

            DatabaseSerializer.ReadElementChildrenList<NestedTable>(n, nestedTable, ProcessColumnElement, state,
                                                                    filteringDataSource);
            state.ObjectProcessed();
            return nestedTable;
        }

        private static void ProcessColumnElement(XPathNavigator n, NestedTable c, DeserializerState state,
                                                 IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "name":
                    c.Name = XmlUtils.ReadString(n);
                    break;

                case "storageTable":
                    c.StorageTable = XmlUtils.ReadString(n);
                    break;

                case "nestedItem":
                    c.NestedItem = XmlUtils.ReadString(n);
                    break;
            }
        }
    }
}
