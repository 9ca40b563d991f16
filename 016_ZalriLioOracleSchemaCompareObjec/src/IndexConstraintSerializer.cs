/*
 * Writes an index-backed constraint and reads it back. The output holds the shared constraint
 * tags, a primary-key flag, the column names, the nested backing index and an optional dependency
 * index name and schema. The nested index is written by the IIndex serializer and read by the
 * IIndex deserializer, with the constraint's parent cast to TableObject as that index's parent.
 * The element names used by the writer and the reader must stay identical for a round trip to
 * work.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using Constraint = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Constraint<string>;
using IndexConstraint = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.IndexConstraint;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof(IIndexConstraint))]
    [Deserializer(typeof(IIndexConstraint), typeof(IHasConstraints))]
    internal sealed class IndexConstraintSerializer : ISerializer<IIndexConstraint>, IDeserializer<IIndexConstraint, IHasConstraints>
    {
        public void WriteObject(XmlWriter writer, IIndexConstraint obj, SerializerState state)
        {
            writer.WriteHeaderAttributes(obj.Name, 1);
            ConstraintSerializer.WriteConstraintTags(writer, obj, state);

            // Lower-cased so ValueAsBoolean can read it back.
            writer.WriteElementString("primaryKey", obj.PrimaryKey.ToString().ToLower());
            writer.WriteStartElement("columns");
            foreach (string column in obj.Columns)
            {
                writer.WriteElementString("column", column);
            }

            writer.WriteEndElement();

            // The index element is always written, and it is left empty when Index is null.
            // IndexSerializer.ReadObject returns null for an element without attributes, so a null
            // Index round-trips as null.
            writer.WriteStartElement("index");
            if (obj.Index != null)
            {
                SerializerFactory.GetSerializer<IIndex>().WriteObject(writer, obj.Index, state);
            }
            writer.WriteEndElement();

            // The two dependency elements are written only when both values are non-null. The
            // reader sets each one independently when present.
            if (obj.DependencyIndexName != null && obj.DependencyIndexSchema != null)
            {
                writer.WriteElementString("dependecyIndexName", obj.DependencyIndexName);
                writer.WriteElementString("dependecyIndexSchema", obj.DependencyIndexSchema);
            }
        }

        public IIndexConstraint ReadObject(XPathNavigator n, IHasConstraints parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            n.ReadHeaderAttributes(out _, out var name, out _);
            var c = new IndexConstraint(parent, name);
            n.ReadElementChildrenList(c, ProcessIdxElement, state, filteringDataSource);
            c.MakeReadOnly();
            return c;
        }

        /// <summary>
        /// Names handled here return early. Every other name falls through to
        /// ConstraintSerializer.ProcessConstraintElement for the shared constraint tags.
        /// </summary>
        private static void ProcessIdxElement(XPathNavigator n, IndexConstraint c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "primaryKey":
                    c.PrimaryKey = n.ValueAsBoolean;
                    return;

                case "columns":
                    n.ReadElementChildrenList(c.Columns, ProcessColumnElement, state, filteringDataSource);
                    return;

                case "index":
                    // The nested index is read for enabled constraints, and for disabled ones
                    // whenever it was written.
                    if (c.Enabled || n.HasAttributes)
                    {
                        // c.Enabled comes from the shared constraint tags. WriteObject emits those
                        // before the index element, so Enabled is already set when this element is
                        // reached. The cast throws InvalidCastException if the parent is not a
                        // TableObject.
                        c.Index = SerializerFactory.GetDeserializer<IIndex, TableObject>().ReadObject(n, (TableObject)c.Parent, state, filteringDataSource);
                    }
                    return;

                case "dependecyIndexName":
                    c.DependencyIndexName = n.Value;
                    return;

                case "dependecyIndexSchema":
                    c.DependencyIndexSchema = n.Value;
                    return;
            }

            ConstraintSerializer.ProcessConstraintElement(n, c, state);
        }

        /// <summary>
        /// Each child of columns must be named column, otherwise an XmlFormatException is thrown.
        /// The names are added in document order.
        /// </summary>
        private static void ProcessColumnElement(XPathNavigator n, ICollection<string> cols, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name != "column")
            {
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name + " but expected column");
            }

            cols.Add(n.Value);
        }
    }
}
