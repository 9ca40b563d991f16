/*
 * Converts a table definition, and everything attached to it, to and from XML. WriteObject emits
 * the shared header at version 1 and the scalar table settings as lowercased or enum-named text.
 * It then writes wrapper elements whose contents go to DatabaseSerializer.Write, or to
 * factory-supplied serializers for storage and clustering. ReadObject rebuilds the header,
 * registers a new Table under its object ID, and has ProcessTableElement dispatch each child
 * element by name: scalars are parsed back, collection wrappers go to
 * DatabaseSerializer.ReadCollection, and storage and clustering go to deserializers from
 * SerializerFactory. Once the children are in, an index-organized table gets its IOT constraint
 * and index storage linked.
 */
using System.Linq;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using ObjectModel.DatabaseObjects;

    [Serializer(typeof(ITable))]
    [Deserializer(typeof(ITable), typeof(ILiveDatabase))]
    internal sealed class TableSerializer : ISerializer<ITable>, IDeserializer<ITable, ILiveDatabase>
    {
        /// <summary>
        /// Some parts are written every time, even when empty: columns, the four constraint and
        /// log-group wrappers, storage and partitionIndexing. Indexes, ILM policies, period-fors,
        /// clustering, nested tables, external details and in-memory settings appear only when
        /// present, so the read side must cope with their absence.
        /// </summary>
        public void WriteObject(XmlWriter writer, ITable table, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(
                writer,
                table,
                1, // Version of table serialization code
                state.GetObjectID(table));

            // Flags are lowercased because bool.ToString yields "True"/"False", while
            // XPathNavigator.ValueAsBoolean, used when reading, accepts the xs:boolean lexical
            // forms, which are lowercase.
            writer.WriteElementString("rowMovement", table.RowMovement.ToString().ToLower());
            writer.WriteElementString("temporary", table.Temporary.ToString().ToLower());

            // The nullable duration is written as its enum name only when set. ProcessTableElement
            // parses it back with Enum.Parse ignoring case, so an absent element leaves the
            // property as the Table constructor set it.
            if (table.TemporaryDataDuration.HasValue)
            {
                writer.WriteElementString("temporaryDataDuration", table.TemporaryDataDuration.ToString());
            }

            // Written as the enum member name and read back with a case-insensitive Enum.Parse;
            // text that names no TableType member makes Enum.Parse throw.
            writer.WriteElementString("tableType", table.TableType.ToString());
            if (table.ObjectTableTypeSchema != null)
            {
                XmlUtils.WriteElementString(writer, "objectTableTypeSchema", table.ObjectTableTypeSchema);
            }

            if (table.ObjectTableTypeName != null)
            {
                XmlUtils.WriteElementString(writer, "objectTableTypeName", table.ObjectTableTypeName);
            }

            XmlUtils.WriteString(writer, "comment", table.Comment);
            writer.WriteElementString("cache", table.Cache.ToString().ToLower());
            writer.WriteElementString("readonly", table.Readonly.ToString().ToLower());
            writer.WriteElementString("tableLock", table.TableLock.ToString().ToLower());
            writer.WriteElementString("rowDependencies", table.RowDependencies.ToString().ToLower());
            writer.WriteElementString("rowArchival", table.RowArchival.ToString().ToLower());
            // ParallelDegree and ParallelInstances are nullable, and a null value's ToString is an
            // empty string, so the element is still written, only empty. ReadObject starts both at
            // null and reads them back with ParseToNullableShort.
            writer.WriteElementString("parallelDegree", table.ParallelDegree.ToString().ToLower());
            writer.WriteElementString("parallelInstances", table.ParallelInstances.ToString().ToLower());

            // Columns
            writer.WriteStartElement("columns");
            DatabaseSerializer.Write(writer, table.Columns, state);
            writer.WriteEndElement();

            // Index Constraints
            writer.WriteStartElement("indexConstraints");
            DatabaseSerializer.Write(writer, table.IndexConstraints, state);
            writer.WriteEndElement();

            // Foreign Key Constraints
            writer.WriteStartElement("foreignKeyConstraints");
            DatabaseSerializer.Write(writer, table.ForeignKeyConstraints, state);
            writer.WriteEndElement();

            // Check Constraints
            writer.WriteStartElement("checkConstraints");
            DatabaseSerializer.Write(writer, table.CheckConstraints, state);
            writer.WriteEndElement();

            // Supplemental Log Groups.
            writer.WriteStartElement("supplementalLogGroups");
            DatabaseSerializer.Write(writer, table.SupplementalLogGroups, state);
            writer.WriteEndElement();

            // Storage.
            writer.WriteStartElement("storage");
            // Storage always goes through the factory serializer for IDatabaseObjectStorage; the
            // read side uses the matching deserializer, with the table as the ITableStoredObject
            // parent.
            SerializerFactory.GetSerializer<IDatabaseObjectStorage>().WriteObject(
                writer,
                table.Storage,
                state);
            writer.WriteEndElement();

            // External table Information.
            var external = (IExternalInformation)table.ExternalInformation;
            if (external != null)
            {
                writer.WriteElementString("externalAccessDriver", external.ExternalAccessDriver);
                writer.WriteElementString("externalAccessParameters", external.ExternalAccessParameters);
                writer.WriteElementString("externalDefaultDirectory", external.ExternalDefaultDirectory);
                if (external.ExternalRejectLimit != null)
                {
                    writer.WriteElementString("externalRejectLimit", external.ExternalRejectLimit.ToString());
                }

                // Each location becomes its own empty externalLocation element carrying directory
                // and location attributes, so a table with two locations writes two such elements.
                foreach (KeyValuePair<string, string> externalLocation in external.ExternalLocations)
                {
                    writer.WriteStartElement("externalLocation");
                    writer.WriteAttributeString("directory", externalLocation.Key);
                    writer.WriteAttributeString("location", externalLocation.Value);
                    writer.WriteEndElement();
                }
            }

            // In Memory
            if (table.InMemory)
            {
                // The in-memory flag and its four settings are written only when the flag is true,
                // so a table read without them keeps the Table's own in-memory values. The
                // settings are lowercased here, and the matching Parse methods in
                // ProcessTableElement must accept that form.
                writer.WriteElementString("inMemory", table.InMemory.ToString().ToLower());
                writer.WriteElementString(
                    "inMemoryDistribute",
                    table.InMemoryDistribute.ToString().ToLower());
                writer.WriteElementString(
                    "inMemoryDuplicate",
                    table.InMemoryDuplicate.ToString().ToLower());
                writer.WriteElementString(
                    "inMemoryMemCompress",
                    table.InMemoryMemCompress.ToString().ToLower());
                writer.WriteElementString(
                    "inMemoryPriority",
                    table.InMemoryPriority.ToString().ToLower());
            }

            // Partition Indexing
            writer.WriteElementString("partitionIndexing", table.PartitionIndexing.ToString());

            // Indexes -- Note because the indexes must get read in later due to our parallel deserialization
            // we will keep track of those that were read already linking them with the appropriate Table.
            List<IIndex> indexes;
            // Indexes are looked up in the serializer state, keyed by this table. With no entry,
            // the indexes element is left out entirely; an entry holding an empty list still
            // writes an empty wrapper.
            if (state.Indexes.TryGetValue(table, out indexes))
            {
                writer.WriteStartElement("indexes");
                DatabaseSerializer.Write(writer, indexes, state);
                writer.WriteEndElement();
            }

            // ILM Policies
            if (table.IlmPolicies.Any())
            {
                // ILM policies, period-fors and nested tables are each wrapped only when the
                // collection has at least one item.
                writer.WriteStartElement("ilmPolicies");
                DatabaseSerializer.Write(writer, table.IlmPolicies, state);
                writer.WriteEndElement();
            }

            // Period fors.
            if (table.PeriodFors.Any())
            {
                writer.WriteStartElement("periodFors");
                DatabaseSerializer.Write(writer, table.PeriodFors, state);
                writer.WriteEndElement();
            }

            // Clustering
            if (table.Clustering != null)
            {
                // Clustering is a single optional object, written through the factory serializer
                // for IClustering and read back with the table as parent.
                writer.WriteStartElement("clustering");
                SerializerFactory.GetSerializer<IClustering>().WriteObject(writer, table.Clustering, state);
                writer.WriteEndElement();
            }

            // Nested Tables
            if (table.NestedTables.Any())
            {
                writer.WriteStartElement("nestedTables");
                DatabaseSerializer.Write(writer, table.NestedTables, state);
                writer.WriteEndElement();
            }

            // Reported once per table, after all nested parts have been written.
            state.ObjectProcessed();
        }

        public ITable ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string schemaname;
            string name;
            int version;
            uint objectID;
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out schemaname, out name, out version, out objectID);

            // Both parallel settings start as null, so a file lacking their elements yields null
            // rather than the Table's own defaults.
            var obj = new Table(schemaname, name, parent)
            {
                ParallelDegree = null,
                ParallelInstances = null,
            };
            // The ID is registered before the children are read, so it already maps to this table
            // while its columns, constraints and other parts are deserialized.
            state.AddObjectID(objectID, obj);

            DatabaseSerializer.ReadElementChildrenList(n, obj, ProcessTableElement, state, filteringDataSource);

            // This step must follow ReadElementChildrenList because it relies on the index
            // constraints and storage read from the children. For an index-organized table, each
            // constraint whose index has IOT type becomes IOTConstraint, and the storage's
            // IndexStorage is set to that index's storage; the storage must then be an
            // IndexOrganizedStorage or the cast throws. The loop has no break, so if two
            // constraints qualify, the last one in IndexConstraints wins.
            if (obj.TableOrganization == TableOrganization.Index)
            {
                foreach (IIndexConstraint indexConstraint in obj.IndexConstraints)
                {
                    if (indexConstraint.Index != null && indexConstraint.Index.IndexType == RelationalIndexType.IOT)
                    {
                        obj.IOTConstraint = indexConstraint;
                        ((IndexOrganizedStorage)obj.Storage).IndexStorage = indexConstraint.Index.Storage;
                    }
                }
            }

            state.ObjectProcessed();

            return obj;
        }

        private static void ProcessTableElement(XPathNavigator n, Table t, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Dispatches one child element by name. Unknown names are ignored, and a repeated
            // scalar element overwrites the value set by an earlier one.
            switch (n.Name)
            {
                case "rowMovement":
                    t.RowMovement = n.ValueAsBoolean;
                    break;
                case "temporary":
                    t.Temporary = n.ValueAsBoolean;
                    break;
                case "temporaryDataDuration":
                    t.TemporaryDataDuration = (TemporaryDataDuration)Enum.Parse(typeof(TemporaryDataDuration), n.Value, true);
                    break;
                case "tableType":
                    t.TableType = (TableType)Enum.Parse(typeof(TableType), n.Value, true);
                    break;
                case "objectTableTypeSchema":
                    t.ObjectTableTypeSchema = n.Value;
                    break;
                case "objectTableTypeName":
                    t.ObjectTableTypeName = n.Value;
                    break;
                case "cache":
                    t.Cache = n.ValueAsBoolean;
                    break;
                case "rowDependencies":
                    t.RowDependencies = n.ValueAsBoolean;
                    break;
                case "rowArchival":
                    t.RowArchival = n.ValueAsBoolean;
                    break;
                case "parallelDegree":
                    t.ParallelDegree = XmlUtils.ParseToNullableShort(n);
                    break;
                case "parallelInstances":
                    t.ParallelInstances = XmlUtils.ParseToNullableShort(n);
                    break;
                case "readonly":
                    t.Readonly = n.ValueAsBoolean;
                    break;
                case "tableLock":
                    t.TableLock = n.ValueAsBoolean;
                    break;
                case "comment":
                    t.Comment = XmlUtils.ReadString(n);
                    break;

                case "columns":
                    DatabaseSerializer.ReadCollection(n, t, t.Columns, state, filteringDataSource);
                    break;
                case "indexConstraints":
                    DatabaseSerializer.ReadCollection(n, t, t.IndexConstraints, state, filteringDataSource);
                    break;
                case "foreignKeyConstraints":
                    DatabaseSerializer.ReadCollection(n, t, t.ForeignKeyConstraints, state, filteringDataSource);
                    break;
                case "checkConstraints":
                    DatabaseSerializer.ReadCollection(n, t, t.CheckConstraints, state, filteringDataSource);
                    break;
                case "supplementalLogGroups":
                    DatabaseSerializer.ReadCollection(n, t, t.SupplementalLogGroups, state, filteringDataSource);
                    break;
                case "indexes":
                    // Indexes are read into the database-wide Indexes collection, reached by
                    // casting the table's Database to ISchemaCompareDatabase, with the table
                    // passed as parent rather than as the target collection.
                    DatabaseSerializer.ReadCollection(n, t, ((ISchemaCompareDatabase)t.Database).Indexes, state, filteringDataSource);
                    break;
                case "storage":
                    t.Storage = SerializerFactory.GetDeserializer<IDatabaseObjectStorage, ITableStoredObject>().ReadObject(n, t, state, filteringDataSource);
                    break;
                case "externalAccessDriver":
                    t.ExternalAccessDriver = n.Value;
                    break;
                case "externalAccessParameters":
                    t.ExternalAccessParameters = n.Value;
                    break;
                case "externalDefaultDirectory":
                    t.ExternalDefaultDirectory = n.Value;
                    break;
                case "externalRejectLimit":
                    // ValueAsInt throws on text that is not a valid integer.
                    t.ExternalRejectLimit = n.ValueAsInt;
                    break;
                case "externalLocation":
                    // The dictionary is created on the first externalLocation element. A later
                    // element with the same directory attribute replaces the earlier location
                    // instead of adding a second entry, and GetAttribute returns an empty string
                    // for a missing attribute.
                    if (t.ExternalLocations == null)
                    {
                        t.ExternalLocations = new Dictionary<string, string>();
                    }

                    t.ExternalLocations[n.GetAttribute("directory", "")] = n.GetAttribute("location", "");
                    break;
                case "inMemory":
                    t.InMemory = n.ValueAsBoolean;
                    break;
                case "inMemoryDistribute":
                    t.InMemoryDistribute = Interfaces.Enums.InMemoryDistribute.Parse(n.Value);
                    break;
                case "inMemoryDuplicate":
                    t.InMemoryDuplicate = Interfaces.Enums.InMemoryDuplicate.Parse(n.Value);
                    break;
                case "inMemoryMemCompress":
                    t.InMemoryMemCompress = Interfaces.Enums.InMemoryMemCompress.Parse(n.Value);
                    break;
                case "inMemoryPriority":
                    t.InMemoryPriority = Interfaces.Enums.InMemoryPriority.Parse(n.Value);
                    break;
                case "partitionIndexing":
                    t.PartitionIndexing = Interfaces.Enums.PartitionIndexing.Parse(n.Value);
                    break;
                case "ilmPolicies":
                    DatabaseSerializer.ReadCollection(n, t, t.IlmPolicies, state, filteringDataSource);
                    break;
                case "periodFors":
                    DatabaseSerializer.ReadCollection(n, t, t.PeriodFors, state, filteringDataSource);
                    break;
                case "clustering":
                    // Clustering uses the deserializer registered for IClustering with a Table
                    // parent, unlike storage, whose parent type is ITableStoredObject.
                    t.Clustering = SerializerFactory.GetDeserializer<IClustering, Table>().ReadObject(n, t, state, filteringDataSource);
                    break;
                case "nestedTables":
                    DatabaseSerializer.ReadCollection(n, t, t.NestedTables, state, filteringDataSource);
                    break;
            }
        }
    }
}
