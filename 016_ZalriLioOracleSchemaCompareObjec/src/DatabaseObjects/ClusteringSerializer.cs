/*
 * Writes a table's clustering settings to XML and reads them back into a Clustering owned by a
 * Table. WriteObject emits the clustering type, two lower-cased flags and, when present, a
 * clusteringColumns list and a clusteringJoins list. ReadObject walks the children through
 * ProcessPropertyElement, which hands each list to a per-item reader. That reader builds a
 * ClusteringColumn or ClusteringJoin, fills it from its own child elements and adds it to the
 * Clustering. Element names must match exactly on both sides, including the capitalised join
 * fields, and each read clustering advances the shared progress count.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.DatabaseObjects
{
    [Serializer(typeof(Interfaces.IClustering))]
    [Deserializer(typeof(Interfaces.IClustering), typeof(Table))]
    internal sealed class ClusteringSerializer : ISerializer<Interfaces.IClustering>, IDeserializer<Interfaces.IClustering, Table>
    {
        public void WriteObject(XmlWriter writer, Interfaces.IClustering obj, SerializerState state)
        {
            // Only the concrete Clustering type is written; any other IClustering implementation
            // produces no elements at all.
            if (obj is Clustering)
            {
                writer.WriteElementString("clusteringType", obj.ClusteringType.ToString());
                // Lower-casing matters because ValueAsBoolean on the reading side accepts the XML
                // Schema forms true and false, not the True and False that bool.ToString gives.
                writer.WriteElementString("onLoad", obj.OnLoad.ToString().ToLower());
                writer.WriteElementString("onDataMovement", obj.OnDataMovement.ToString().ToLower());
                // A null list writes no element, while an empty list writes an empty wrapper
                // element.
                if (obj.ClusteringColumns != null)
                {
                    writer.WriteStartElement("clusteringColumns");
                    foreach (IClusteringColumn clusteringColumn in obj.ClusteringColumns)
                    {
                        writer.WriteStartElement("column");
                        writer.WriteElementString("columnName", clusteringColumn.ColumnName);
                        writer.WriteElementString("schemaName", clusteringColumn.SchemaName);
                        writer.WriteElementString("tableName", clusteringColumn.TableName);
                        writer.WriteElementString("position", clusteringColumn.Position.ToString());
                        writer.WriteElementString("groupId", clusteringColumn.GroupId.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                if (obj.ClusteringJoins != null)
                {
                    writer.WriteStartElement("clusteringJoins");
                    foreach (IClusteringJoin clusteringJoin in obj.ClusteringJoins)
                    {
                        writer.WriteStartElement("join");
                        writer.WriteElementString("Owner1", clusteringJoin.Owner1);
                        writer.WriteElementString("TableName1", clusteringJoin.TableName1);
                        writer.WriteElementString("ColumnName1", clusteringJoin.ColumnName1);
                        writer.WriteElementString("Owner2", clusteringJoin.Owner2);
                        writer.WriteElementString("TableName2", clusteringJoin.TableName2);
                        writer.WriteElementString("ColumnName2", clusteringJoin.ColumnName2);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        public Interfaces.IClustering ReadObject(XPathNavigator n, Table parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            var c = new Clustering(parent);
            DatabaseSerializer.ReadElementChildrenList(n, c, ProcessPropertyElement, state, filteringDataSource);
            // Counts this clustering toward the percentage reported by
            // SerializerStateBase.ObjectProcessed.
            state.ObjectProcessed();
            return c;
        }

        private static void ProcessPropertyElement(XPathNavigator n, Clustering c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Unknown element names match no case and are ignored, unlike the check-constraint
            // reader, which hands them on.
            switch (n.Name)
            {
                case "clusteringType":
                    // The value is upper-cased first, so the written enum name Linear becomes
                    // LINEAR and maps back to Linear; any other string, including an unrecognised
                    // one, becomes Interleaved.
                    c.ClusteringType = XmlUtils.ReadString(n).ToUpper() == "LINEAR"
                        ? Interfaces.ClusteringType.Linear
                        : Interfaces.ClusteringType.Interleaved;
                    break;
                case "onLoad":
                    c.OnLoad = n.ValueAsBoolean;
                    break;
                case "onDataMovement":
                    c.OnDataMovement = n.ValueAsBoolean;
                    break;
                case "clusteringColumns":
                    DatabaseSerializer.ReadElementChildrenList(n, c, ProcessColumnElement, state, filteringDataSource);
                    break;
                case "clusteringJoins":
                    DatabaseSerializer.ReadElementChildrenList(n, c, ProcessJoinElement, state, filteringDataSource);
                    break;
            }
        }

        private static void ProcessColumnElement(XPathNavigator n, Clustering c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // The column takes the clustering's parent cast to ITable; ReadObject always creates
            // the Clustering with a Table parent.
            var cc = new ClusteringColumn((ITable)c.Parent);
            DatabaseSerializer.ReadElementChildrenList(n, cc, ProcessColumnPropertyElement, state, filteringDataSource);
            c.ClusteringColumns.Add(cc);
        }

        private static void ProcessColumnPropertyElement(XPathNavigator n, ClusteringColumn c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "schemaName":
                    c.SchemaName = XmlUtils.ReadString(n);
                    break;
                case "tableName":
                    c.TableName = XmlUtils.ReadString(n);
                    break;
                case "columnName":
                    c.ColumnName = XmlUtils.ReadString(n);
                    break;
                case "position":
                    // Convert.ToInt32 throws FormatException for non-numeric text, so a malformed
                    // position or groupId stops the read.
                    c.Position = Convert.ToInt32(XmlUtils.ReadString(n));
                    break;
                case "groupId":
                    c.GroupId = Convert.ToInt32(XmlUtils.ReadString(n));
                    break;
            }
        }

        private static void ProcessJoinElement(XPathNavigator n, Clustering c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            var cc = new ClusteringJoin((ITable)c.Parent);
            DatabaseSerializer.ReadElementChildrenList(n, cc, ProcessJoinPropertyElement, state, filteringDataSource);
            c.ClusteringJoins.Add(cc);
        }

        private static void ProcessJoinPropertyElement(XPathNavigator n, ClusteringJoin c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // The value is read once before the switch, for every child, including names that
            // match no case.
            string value = XmlUtils.ReadString(n);
            switch (n.Name)
            {
                case "Owner1":
                    c.Owner1 = value;
                    break;
                case "TableName1":
                    c.TableName1 = value;
                    break;
                case "ColumnName1":
                    c.ColumnName1 = value;
                    break;
                case "Owner2":
                    c.Owner2 = value;
                    break;
                case "TableName2":
                    c.TableName2 = value;
                    break;
                case "ColumnName2":
                    c.ColumnName2 = value;
                    break;
            }
        }
    }
}
