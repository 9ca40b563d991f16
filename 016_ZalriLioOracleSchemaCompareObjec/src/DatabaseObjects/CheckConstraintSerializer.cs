/*
 * Writes a check constraint to XML and reads it back under its owning constraint container.
 * WriteObject emits the common header, the tags shared by all constraints, an expression element
 * and a columns element with one column child per name. ReadObject rebuilds a CheckConstraint from
 * the header name and hands each child element to ProcessCheckConstraintElement. That method reads
 * expression and columns itself and passes every other element to ConstraintSerializer, so the
 * shared tags written by WriteConstraintTags come back the same way.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.DatabaseObjects
{
    [Serializer(typeof(ICheckConstraint))]
    [Deserializer(typeof(ICheckConstraint), typeof(IHasConstraints))]
    internal sealed class CheckConstraintSerializer : ISerializer<ICheckConstraint>, IDeserializer<ICheckConstraint, IHasConstraints>
    {
        public void WriteObject(XmlWriter writer, ICheckConstraint obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj.Name, 1u);
            ConstraintSerializer.WriteConstraintTags(writer, obj, state);
            XmlUtils.WriteString(writer, "expression", obj.Expression);
            writer.WriteStartElement("columns");
            // An empty Columns collection still writes an empty columns element.
            foreach (string column in obj.Columns)
            {
                writer.WriteElementString("column", column);
            }
            writer.WriteEndElement();
        }

        public ICheckConstraint ReadObject(XPathNavigator n, IHasConstraints parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string id, name;
            int uniqueId;
            DatabaseSerializer.ReadHeaderAttributes(n, out id, out name, out uniqueId);
            var c = new CheckConstraint(parent, name);
            DatabaseSerializer.ReadElementChildrenList(n, c, ProcessCheckConstraintElement, state, filteringDataSource);
            return c;
        }

        private static void ProcessCheckConstraintElement(XPathNavigator n, CheckConstraint c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "expression":
                    c.Expression = XmlUtils.ReadString(n);
                    break;
                case "columns":
                    DatabaseSerializer.ReadElementChildrenList(n, c.Columns, ProcessColumnElement, state, filteringDataSource);
                    break;
                // Any element other than expression and columns is taken as a shared constraint
                // tag, so the order of the children in the XML does not matter here.
                default:
                    ConstraintSerializer.ProcessConstraintElement(n, c, state);
                    break;
            }
        }

        private static void ProcessColumnElement(XPathNavigator n, ICollection<string> cols, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Inside columns only column elements are accepted; anything else stops the read with
            // a format exception rather than being skipped.
            if (n.Name != "column")
            {
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name +
                                                            " but expected column");
            }
            cols.Add(n.Value);
        }
    }
}
