/*
 * Writes an index to XML and reads it back into a read-only Index. The output holds its flags, its
 * ordered columns, its optional joined-column pairs, domain-index details and storage. Table
 * columns are written as attributes by WriteTableColumn and rebuilt by ReadTableColumn, so every
 * column element carries the same four attributes. An element without header attributes stands for
 * no index, and reading it gives null. The reader registers each index under the object id written
 * by the writer, through the serializer and deserializer states.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;

using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using Index = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Index;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof(IIndex))]
    [Deserializer(typeof(IIndex), typeof(TableObject))]
    internal sealed class IndexSerializer : ISerializer<IIndex>, IDeserializer<IIndex, TableObject>
    {
        /// <summary>
        /// Returns null for an element with no attributes, which is how IndexConstraintSerializer
        /// writes a missing index.
        /// </summary>
        public IIndex ReadObject(XPathNavigator n, TableObject parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // an empty index element carries no header attributes
            if (!n.HasAttributes)
            {
                return null;
            }

            // The objectId is the one WriteObject took from state.GetObjectID. Registering it lets
            // other objects refer to this index by id.
            n.ReadHeaderAttributes(out var schema, out var name, out _, out var objectId);

            var index = new Index(schema, name, parent);
            state.AddObjectID(objectId, index);

            n.ReadElementChildrenList(index, ProcessIndexElement, state, filteringDataSource);

            // The index is made read-only only after every child element has been applied.
            index.MakeReadOnly();
            state.ObjectProcessed();
            return index;
        }

        public void WriteObject(XmlWriter writer, IIndex obj, SerializerState state)
        {
            // The object id comes from the serializer state and is read back as the fourth header
            // value.
            writer.WriteHeaderAttributes(obj, 1, objectID: state.GetObjectID(obj));

            // The enum member name is parsed back case-insensitively with Enum.Parse.
            writer.WriteElementString("indexType", obj.IndexType.ToString());
            writer.WriteElementString("unique", obj.Unique.ToString().ToLower());
            writer.WriteElementString("visible", obj.Visible.ToString().ToLower());
            writer.WriteElementString("unusable", obj.Unusable.ToString().ToLower());
            writer.WriteElementString("indexing", obj.Indexing.ToString().ToLower());
            // The text is read back with XmlUtils.ParseToNullableShort.
            writer.WriteElementString("parallelDegree", obj.ParallelDegree.ToString().ToLower());
            writer.WriteElementString("parallelInstances", obj.ParallelInstances.ToString().ToLower());

            // Domain details are written only for domain indexes. The reader accepts these
            // elements whatever the index type.
            if (obj.IndexType == RelationalIndexType.Domain)
            {
                writer.WriteElementString("domainTypeName", obj.DomainIndexTypeName);
                writer.WriteElementString("domainTypeSchema", obj.DomainIndexTypeSchema);
                writer.WriteElementString("domainParameters", obj.DomainIndexParameters);
            }
            

            writer.WriteStartElement("columns");
            // A DESC column X of table T owned by S is written as <column><tableColumn
            // tableOwner="S" tableName="T" expression="false"
            // column="X"/><desc>true</desc></column>.
            foreach (var column in obj.Columns)
            {
                writer.WriteStartElement("column");
                
                // table column
                writer.WriteStartElement("tableColumn");
                WriteTableColumn(writer, column.Item1);
                writer.WriteEndElement();
                
                // desc
                writer.WriteElementString("desc", (column.Item2 == Order.DESC).ToString().ToLower());
                
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // The element is omitted when JoinedColumns is null. The reader creates the list only
            // when the element is present, so null survives a round trip, and an empty list comes
            // back as an empty list.
            if (obj.JoinedColumns != null)
            {
                writer.WriteStartElement("joinedColumns");
                foreach (var column in obj.JoinedColumns)
                {
                    writer.WriteStartElement("joinedColumn");

                    // left element
                    writer.WriteStartElement("left");
                    WriteTableColumn(writer, column.Item1);
                    writer.WriteEndElement();
                    
                    // right element
                    writer.WriteStartElement("right");
                    WriteTableColumn(writer, column.Item2);
                    writer.WriteEndElement();
                    
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // Storage is written through the IDatabaseObjectStorage serializer. It is read back
            // through the IIndexStorage deserializer, with the index as its parent.
            writer.WriteStartElement("storage");
            SerializerFactory.GetSerializer<IDatabaseObjectStorage>().WriteObject(writer, obj.Storage, state);
            writer.WriteEndElement();
            
            state.ObjectProcessed();
        }

        /// <summary>
        /// Element names not listed are ignored without error.
        /// </summary>
        private static void ProcessIndexElement(XPathNavigator n, Index i, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "indexType":
                    i.IndexType = (RelationalIndexType) Enum.Parse(typeof(RelationalIndexType), n.Value, true);
                    break;

                case "unique":
                    i.Unique = n.ValueAsBoolean;
                    break;

                case "visible":
                    i.Visible = n.ValueAsBoolean;
                    break;

                case "unusable":
                    i.Unusable = n.ValueAsBoolean;
                    break;

                case "parallelDegree":
                    i.ParallelDegree = XmlUtils.ParseToNullableShort(n);
                    break;

                case "parallelInstances":
                    i.ParallelInstances = XmlUtils.ParseToNullableShort(n);
                    break;

                case "columns":
                    n.ReadElementChildrenList(i.Columns, ProcessColumnElement, state, filteringDataSource);
                    break;

                case "joinedColumns":
                    // The list is created here because ProcessJoinedColumnElement only appends to
                    // it.
                    i.JoinedColumns = new List<Tuple<ITableColumn, ITableColumn>>();
                    n.ReadElementChildrenList(i.JoinedColumns, ProcessJoinedColumnElement, state, filteringDataSource);
                    break;

                case "storage":
                    i.Storage = SerializerFactory.GetDeserializer<IIndexStorage, IIndex>().ReadObject(n, i, state, filteringDataSource);
                    break;
                    
                case "domainTypeSchema":
                    i.DomainIndexTypeSchema = n.Value;
                    break;
                
                case "domainTypeName":
                    i.DomainIndexTypeName = n.Value;
                    break;
                
                case "domainParameters":
                    i.DomainIndexParameters = n.Value;
                    break;
                
                case "indexing":
                    i.Indexing = Interfaces.Enums.Indexing.Parse(n.Value);
                    break;
            }
        }

        /// <summary>
        /// Writes attributes onto whichever element is currently open. It must therefore be called
        /// right after WriteStartElement, before any content is written.
        /// </summary>
        private static void WriteTableColumn(XmlWriter writer, ITableColumn tc)
        {
            writer.WriteAttributeString("tableOwner", tc.Schema);
            writer.WriteAttributeString("tableName", tc.Name);
            // Convert.ToBoolean in ReadTableColumn accepts this lower-case text.
            writer.WriteAttributeString("expression", tc.Expression.ToString().ToLower());
            writer.WriteAttributeString("column", tc.Column);
        }

        private static ITableColumn ReadTableColumn(XPathNavigator n)
        {
            // GetAttribute returns an empty string, not null, when the attribute is missing.
            string tableOwner = n.GetAttribute("tableOwner", "");
            string tableName = n.GetAttribute("tableName", "");
            // Convert.ToBoolean throws a FormatException on the empty string that a missing
            // expression attribute yields.
            bool expression = Convert.ToBoolean(n.GetAttribute("expression", ""));
            string column = n.GetAttribute("column", "");
            // A null Column is written as an empty attribute by WriteAttributeString. It is mapped
            // back to null here, so null survives the round trip.
            string columnAttr = string.IsNullOrEmpty(column) ? null : column;
            return new Index.TableColumn(tableOwner, tableName, expression, columnAttr);
        }

        /// <summary>
        /// Each joinedColumn must have a left and a right child, otherwise an XmlFormatException is
        /// thrown. The pair is appended as (left, right).
        /// </summary>
        private static void ProcessJoinedColumnElement(XPathNavigator n, IList<Tuple<ITableColumn, ITableColumn>> cols, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // first element, left column
            if (n.Name != "joinedColumn" || !n.MoveToChild("left", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name + " but expected joinedColumn with left child");
            }

            var leftColumn = ReadTableColumn(n);
            
            // second element, right column
            if (!n.MoveToParent() || !n.MoveToChild("right", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Expected joinedColumn to have a right child");
            }

            // The navigator was moved back to joinedColumn and then into right, so the attributes
            // read here are the right column's.
            var rightColumn = ReadTableColumn(n);

            cols.Add(new Tuple<ITableColumn, ITableColumn>(leftColumn, rightColumn));
        }
        
        /// <summary>
        /// Each column element needs a tableColumn child and a desc child, otherwise an
        /// XmlFormatException is thrown. MoveToParent returns from tableColumn so the desc sibling
        /// can be found.
        /// </summary>
        private static void ProcessColumnElement(XPathNavigator n, IList<Tuple<ITableColumn, Order>> cols, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // first element, table column
            if (n.Name != "column" || !n.MoveToChild("tableColumn", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name + " but expected column with tableColumn child");
            }

            var tableColumn = ReadTableColumn(n);
            
            // second element, desc
            if (!n.MoveToParent() || !n.MoveToChild("desc", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Expected tableColumn to have a desc sibling");
            }

            bool desc = n.ValueAsBoolean;

            // A desc value of true gives Order.DESC, and false gives Order.ASC.
            cols.Add(new Tuple<ITableColumn, Order>(tableColumn, desc ? Order.DESC : Order.ASC));
        }
    }
}
