/*
 * Converts a cluster object to XML and back. WriteObject writes the header attributes, the scalar
 * cluster settings, a nested storage element and, only when the serializer state holds indexes for
 * this cluster, an indexes element. ReadObject rebuilds a Cluster from the header attributes and
 * then hands each child element to ProcessClusterElement, which matches it by name. Storage and
 * index content is delegated to other serializers through SerializerFactory and
 * DatabaseSerializer. Both directions call state.ObjectProcessed only after all nested objects are
 * done.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.Serializers
{
    [Serializer(typeof(ICluster))]
    [Deserializer(typeof(ICluster), typeof(ILiveDatabase))]
    sealed class ClusterSerializer :
        ISerializer<ICluster>,
        IDeserializer<ICluster, ILiveDatabase>
    {
        public void WriteObject(XmlWriter writer, ICluster cluster, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, cluster, 1, state.GetObjectID(cluster));
            // A null KeySize writes no keySize element, so on reading KeySize is left untouched.
            if (cluster.KeySize.HasValue)
            {
                writer.WriteElementString("keySize", cluster.KeySize.ToString().ToLower());
            }
            // ToString gives "True" or "False"; lowercasing yields "true" or "false", which
            // ValueAsBoolean accepts when reading.
            writer.WriteElementString("hashCluster", cluster.HashCluster.ToString().ToLower());
            // Invariant culture keeps '.' as the decimal separator, matching Convert.ToDecimal
            // with InvariantCulture on reading; for example, 1024.5 round-trips unchanged.
            writer.WriteElementString("hashKeys", cluster.HashKeys.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("singleTable", cluster.SingleTable.ToString().ToLower());
            writer.WriteElementString("hashExpression", cluster.HashExpression);
         
            //write the Storage
            writer.WriteStartElement("storage");
            SerializerFactory.GetSerializer<IDatabaseObjectStorage>().WriteObject(writer, cluster.Storage, state);
            writer.WriteEndElement();
           
            //write the indexes
            List<IIndex> lstIndexes;
            // Indexes are looked up in the state by cluster; with no entry, the indexes element is
            // omitted entirely.
            if (state.Indexes.TryGetValue(cluster, out lstIndexes))
            {
                writer.WriteStartElement("indexes");
                DatabaseSerializer.Write(writer, lstIndexes, state);
                writer.WriteEndElement();
            }
            state.ObjectProcessed();
        }

        public ICluster ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string owner;
            string name;
            int ID;
            uint uiId;
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out owner, out name, out ID, out uiId);

            // The serialized form carries no parallel settings, so both start out null.
            var cluster = new Cluster(owner, name, parent) { ParallelDegree = null, ParallelInstances = null };
            
            // The cluster is registered under its serialized id before any child element is read,
            // so it is already known to the state while storage and indexes are processed.
            state.AddObjectID(uiId, cluster);

            DatabaseSerializer.ReadElementChildrenList(n, cluster, ProcessClusterElement, state, filteringDataSource);

            state.ObjectProcessed();
            return cluster;
        }

        private static void ProcessClusterElement(XPathNavigator n, Cluster c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // There is no default case, so unrecognised child elements are skipped, and the
            // elements may appear in any order.
            switch (n.Name)
            {
                case "keySize":
                    c.KeySize = n.ValueAsInt;
                    break;
                case "hashCluster":
                    c.HashCluster = n.ValueAsBoolean;
                    break;
                case "hashKeys":
                    c.HashKeys = Convert.ToDecimal(n.Value, CultureInfo.InvariantCulture);
                    break;
                case "singleTable":
                    c.SingleTable = n.ValueAsBoolean;
                    break;
                case "hashExpression":
                    c.HashExpression = n.Value;
                    break;
                case "indexes":
                    // Indexes read here go into the owning database's Indexes collection, with the
                    // cluster passed along to DatabaseSerializer.ReadCollection.
                    DatabaseSerializer.ReadCollection(n, c, c.Database.Indexes, state, filteringDataSource);
                    break;
                case "storage":
                    c.Storage = SerializerFactory.GetDeserializer<IDatabaseObjectStorage, ICluster>().ReadObject(n, c, state, filteringDataSource);
                    break;
            }
        }
    }
}
