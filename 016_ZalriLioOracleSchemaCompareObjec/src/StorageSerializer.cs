/*
 * Converts Oracle storage descriptions between the object model and XML. Each WriteObject entry
 * picks the concrete storage class by type tests, records a type attribute, and calls nested Write
 * helpers that layer storage fields, segment fields, partitioning fields, then partitions and
 * subpartitions. Each ReadObject entry reads the type attribute plus constructor attributes,
 * builds the object, and lets DatabaseSerializer.ReadElementChildrenList pass child elements to a
 * Read helper. Most Read helpers switch on the element name and defer unknown names to a more
 * general helper, ending in ReadStorage. Static SchemaObject options decide whether system-named
 * heap partitions are dropped.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using Storage = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Each Deserializer attribute pairs a storage interface with a parent type, matching one
    /// explicit IDeserializer implementation below. The parent therefore decides which ReadObject
    /// runs. The same type="segment" XML becomes a TableStorage under a queue table, but a
    /// DatabaseObjectSegmentStorage under a cluster or a table-stored object.
    /// </summary>
    [Serializer(typeof(IDatabaseObjectStorage))]
    [Serializer(typeof(ISegmentStorage))]
    [Deserializer(typeof(IDatabaseObjectStorage), typeof(ITableStoredObject))]
    [Deserializer(typeof(IDatabaseObjectStorage), typeof(ICluster))]
    [Deserializer(typeof(IIndexStorage), typeof(IIndex))]
    [Deserializer(typeof(ISegmentStorage), typeof(IQueueTable))]
    internal sealed class StorageSerializer : ISerializer<IDatabaseObjectStorage>,
        ISerializer<ISegmentStorage>,
        IDeserializer<IDatabaseObjectStorage, ITableStoredObject>,
        IDeserializer<IDatabaseObjectStorage, ICluster>,
        IDeserializer<IIndexStorage, IIndex>,
        IDeserializer<ISegmentStorage, IQueueTable>
    {
        #region Serializers
        /// <summary>
        /// Writes a segment storage
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to write to</param>
        /// <param name="obj">The <see cref="ISegmentStorage"/> to serialize</param>
        /// <param name="state">State</param>
        void ISerializer<ISegmentStorage>.WriteObject(XmlWriter writer, ISegmentStorage obj, SerializerState state)
        {
            // Only SegmentStorage instances are written. For any other ISegmentStorage the method
            // returns before writing anything, so the element gets neither a type attribute nor
            // children, and the queue table reader then returns null for it.
            var storage = obj as ObjectModel.DatabaseObjects.SegmentStorage;
            if (storage == null)
                return;
            // The type attribute has to come before any child element, because XmlWriter rejects
            // attributes once element content has started. WriteSegmentStorage writes only
            // elements, so this order holds.
            writer.WriteAttributeString("type", "segment");
            WriteSegmentStorage(writer, storage);
        }

        /// <summary>
        /// Writes a Storage Object
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to write to</param>
        /// <param name="obj">The <see cref="IDatabaseObjectStorage"/> to serialize</param>
        /// <param name="state">State</param>
        void ISerializer<IDatabaseObjectStorage>.WriteObject(XmlWriter writer, IDatabaseObjectStorage obj, SerializerState state)
        {
            // The type tests run in a fixed order and the first match returns. If one tested class
            // derives from a class tested later, the earlier branch decides its XML type. The
            // final DatabaseObjectSegmentStorage branch acts as the general fallback.
            var heapTableStorage = (obj as ObjectModel.DatabaseObjects.TableStorage);
            // Version 3 is written for every object, before any type test. The table reader
            // compares it with 3 to decide whether an isAutomatic attribute is present. If no
            // branch matches, only this attribute is written, the reader finds no known type, and
            // it returns null.
            writer.WriteAttributeString("version", "3");
            if (heapTableStorage != null)
            { //hT
                // The string "heap" and the other type names below must match the case labels in
                // the table deserializer exactly, because the reader compares them with a plain
                // switch.
                writer.WriteAttributeString("type", "heap");
                WriteHeapTableStorage(writer, heapTableStorage);
                return;
            }
            var partitionedHeapTableStorage = (obj as ObjectModel.DatabaseObjects.PartitionedHeapTableStorage);
            if (partitionedHeapTableStorage != null)
            { //pHT
                writer.WriteAttributeString("type", "partitionedHeap");
                WritePartitionedHeapTableStorage(writer, partitionedHeapTableStorage);
                return;
            }
            var iotStorage = obj as ObjectModel.DatabaseObjects.IndexOrganizedStorage;
            if (iotStorage != null)
            { //iot
                writer.WriteAttributeString("type", "iot");
                WriteIotStorage(writer, iotStorage);
                return;
            }
            var partitionedIndexStorage = obj as ObjectModel.DatabaseObjects.PartitionedIndexStorage;
            if (partitionedIndexStorage != null)
            { //pIndex
                writer.WriteAttributeString("type", "partitionedIndex");
                WritePartitionedIndexStorage(writer, partitionedIndexStorage);
                return;
            }
            var nonPartitionedIndexStorage = obj as ObjectModel.DatabaseObjects.IndexStorage;
            if (nonPartitionedIndexStorage != null)
            { //index
                writer.WriteAttributeString("type", "index");
                WriteNonPartIndexStorage(writer, nonPartitionedIndexStorage);
                return;
            }
            var externalStorage = obj as ObjectModel.DatabaseObjects.ExternalStorage;
            if (externalStorage != null)
            { //external
                writer.WriteAttributeString("type", "external");
                WriteExternalStorage(writer, externalStorage);
                return;
            }
            // This class lives directly in ObjectModel rather than in DatabaseObjects. The three
            // deserializers that accept type "segment" recreate a segment storage object from the
            // same child elements.
            var segment = obj as ObjectModel.DatabaseObjectSegmentStorage;
            if (segment != null)
            { //segments (indexed, cluster, etc)
                writer.WriteAttributeString("type", "segment");
                WriteSegmentStorage(writer, segment);
                return;
            }
        }
        #endregion

        #region Deserializers
        /// <summary>
        /// Reads XML from <paramref name="n"/> to produce
        /// an object of type <see cref="IIndexStorage"/>
        /// </summary>
        /// <param name="n">The <see cref="System.Xml.XPath.XPathNavigator"/> to read from</param>
        /// <param name="parent">The parent</param>
        /// <param name="state">State</param>
        /// <returns></returns>
        IIndexStorage IDeserializer<IIndexStorage, IIndex>.ReadObject(XPathNavigator n, IIndex parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // GetAttribute returns an empty string when the attribute is missing, so an element
            // without a type falls through the switch and the method returns null.
            var sourceType = n.CreateNavigator().GetAttribute("type", "");
            switch (sourceType)
            {
                case "index":
                    var index = new ObjectModel.DatabaseObjects.IndexStorage();
                    DatabaseSerializer.ReadElementChildrenList(n, index, ReadNonPartIndexStorage, state, filteringDataSource);
                    return index;
                case "partitionedIndex":
                    // The partType, subPartType, partCount and global attributes are required
                    // here. Enum.Parse, Convert.ToInt32 and Convert.ToBoolean all throw on the
                    // empty string GetAttribute returns for a missing attribute.
                    // WritePartitionedIndexStorage always writes all four. Enum.Parse ignores
                    // case, so "Range" and "range" both work.
                    var indexPartitionType = (PartitioningType)Enum.Parse(typeof(PartitioningType), n.GetAttribute("partType", ""), true);
                    var indexSubPartitionType = (PartitioningType)Enum.Parse(typeof(PartitioningType), n.GetAttribute("subPartType", ""), true);
                    // The count goes to the constructor, but the partitions themselves are added
                    // later, one per iotPartition or indexPartition child element, by
                    // ReadPartitionedIndexStorage.
                    var indexPartitionCount = Convert.ToInt32(n.GetAttribute("partCount", ""));
                    var indexGlobal = Convert.ToBoolean(n.GetAttribute("global", ""));
                    var indexPartitionedIndexStorage = new ObjectModel.DatabaseObjects.PartitionedIndexStorage(indexPartitionType, indexSubPartitionType, indexPartitionCount, indexGlobal);
                    DatabaseSerializer.ReadElementChildrenList(n, indexPartitionedIndexStorage, ReadPartitionedIndexStorage, state, filteringDataSource);
                    return indexPartitionedIndexStorage;
            }
            return null;
        }

        /// <summary>
        /// Reads XML from <paramref name="n"/> to produce
        /// an object of type <see cref="IDatabaseObjectStorage"/>
        /// </summary>
        /// <param name="n">The <see cref="System.Xml.XPath.XPathNavigator"/> to read from</param>
        ///<param name="parent">The parent</param>
        /// <param name="state">State</param>
        /// <returns></returns>
        IDatabaseObjectStorage IDeserializer<IDatabaseObjectStorage, ICluster>.ReadObject(XPathNavigator n, ICluster parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // A cluster's storage is accepted only as type "segment". Any other type yields null
            // instead of an exception.
            var sourceType = n.CreateNavigator().GetAttribute("type", "");
            if (sourceType == "segment")
            {
                var segment = new ObjectModel.DatabaseObjectSegmentStorage();
                DatabaseSerializer.ReadElementChildrenList(n, segment, ReadSegmentStorage, state, filteringDataSource);
                return segment;
            }
            return null;
        }

        /// <summary>
        /// Reads XML from <paramref name="n"/> to produce
        /// an object of type <see cref="ISegmentStorage"/>
        /// </summary>
        /// <param name="n">The <see cref="System.Xml.XPath.XPathNavigator"/> to read from</param>
        ///<param name="parent">The parent</param>
        /// <param name="state">State</param>
        /// <returns></returns>
        ISegmentStorage IDeserializer<ISegmentStorage, IQueueTable>.ReadObject(XPathNavigator n, IQueueTable parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            var sourceType = n.CreateNavigator().GetAttribute("type", "");
            if (sourceType == "segment")
            {
                // A TableStorage is built here, but it is filled through ReadSegmentStorage, so
                // only segment-level children such as pctfree, LOBs and storage fields are read. A
                // compression element would fall through to ReadStorage and be ignored.
                var segment = new ObjectModel.DatabaseObjects.TableStorage();
                DatabaseSerializer.ReadElementChildrenList(n, segment, ReadSegmentStorage, state, filteringDataSource);
                return segment;
            }
            return null;
        }

        /// <summary>
        /// Reads XML from <paramref name="n"/> to produce
        /// an object of type <see cref="IDatabaseObjectStorage"/>
        /// </summary>
        /// <param name="n">The <see cref="System.Xml.XPath.XPathNavigator"/> to read from</param>
        /// <param name="parent">The parent</param>
        /// <param name="state">State</param>
        /// <returns></returns>
        IDatabaseObjectStorage IDeserializer<IDatabaseObjectStorage, ITableStoredObject>.ReadObject(XPathNavigator n, ITableStoredObject parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // The copied navigator xpn is used for the type and version lookups. The original n is
            // later handed to ReadElementChildrenList.
            var xpn = n.CreateNavigator(); // Version int attribute was used for feature flag compatibility
            var sourceType = xpn.GetAttribute("type", "");
            switch (sourceType)
            {
                case "heap":
                    var heapTableStorage = new ObjectModel.DatabaseObjects.TableStorage();
                    DatabaseSerializer.ReadElementChildrenList(n, heapTableStorage, ReadHeapTableStorage, state, filteringDataSource);
                    return heapTableStorage;
                case "partitionedHeap":
                    // partType is read first because Reference partitioning uses a different
                    // constructor and a different attribute set from every other partitioning
                    // type.
                    var partType = (PartitioningType)Enum.Parse(typeof(PartitioningType), n.GetAttribute("partType", ""), true);
                    // WritePartitionedHeapTableStorage writes this attribute only for Range
                    // storage with a non-empty expression. Otherwise GetAttribute yields "", and
                    // that empty string is what gets assigned to RangeIntervalExpression for
                    // non-reference storage.
                    var refExpression = n.GetAttribute("rangeIntervalExpression", "");
                    var partitionCount = Convert.ToInt32(n.GetAttribute("partCount", ""));
                    ObjectModel.DatabaseObjects.PartitionedHeapTableStorage partitionedHeapTableStorage;
                    if (partType == PartitioningType.Reference)
                    {
                        // Reference storage needs only the key and the count. Subpartition
                        // attributes are never read, and refExpression is discarded.
                        // WriteAttribute skips a null key, so a storage written with no key comes
                        // back with "" rather than null.
                        partitionedHeapTableStorage = new ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(n.GetAttribute("referencePartitionKey", ""), partitionCount);
                    }
                    else
                    {
                        // set to null so constructor knows version is <3
                        bool? isAutomatic = null;
                        // The version attribute must be present and numeric here, because
                        // int.Parse throws on the empty string. For example, version "3" causes
                        // isAutomatic to be parsed from the "True" or "False" written by the
                        // serializer, while version "2" leaves it null.
                        if (int.Parse(xpn.GetAttribute("version", "")) >= 3)
                        {
                            isAutomatic = Convert.ToBoolean(n.GetAttribute("isAutomatic", ""));
                        }
                        var subPartType = (PartitioningType)Enum.Parse(typeof(PartitioningType), n.GetAttribute("subPartType", ""), true);
                        // defSubpartCount carries SubpartitionTemplate.SubpartitionCount. The
                        // subpartitionCount element written later is not used for construction.
                        var subPartitionCount = Convert.ToInt32(n.GetAttribute("defSubpartCount", ""));
                        partitionedHeapTableStorage = new ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(partType, subPartType, isAutomatic, partitionCount, subPartitionCount);
                        // The expression is assigned after construction because the non-reference
                        // constructor takes no expression argument.
                        partitionedHeapTableStorage.RangeIntervalExpression = refExpression;
                    }
                    
                    // Children are read only after the storage object exists, since the partition
                    // readers take PartitioningType from it and append to its Partitions and
                    // SubpartitionTemplate collections.
                    DatabaseSerializer.ReadElementChildrenList(n, partitionedHeapTableStorage, ReadPartitionedHeapTableStorage, state, filteringDataSource);
                    return partitionedHeapTableStorage;
                case "iot":
                    var iotStorage = new ObjectModel.DatabaseObjects.IndexOrganizedStorage();
                    DatabaseSerializer.ReadElementChildrenList(n, iotStorage, ReadIotStorage, state, filteringDataSource);
                    return iotStorage;
                case "external":
                    // External storage has no children to read, which matches WriteExternalStorage
                    // writing nothing.
                    return new ObjectModel.DatabaseObjects.ExternalStorage();
                case "segment":
                    var segment = new ObjectModel.DatabaseObjectSegmentStorage();
                    DatabaseSerializer.ReadElementChildrenList(n, segment, ReadSegmentStorage, state, filteringDataSource);
                    return segment;
            }
            return null;
        }
        #endregion

        #region Heap Table Storage
        /// <summary>
        /// Segment elements come first, then an optional compression element. ReadHeapTableStorage
        /// looks for that element by name and hands every other child to ReadSegmentStorage.
        /// </summary>
        private static void WriteHeapTableStorage(XmlWriter writer, IHeapTableStorage storage)
        {
            WriteSegmentStorage(writer, storage);
            // The compression element is skipped when the level is null. On read, CompressionLevel
            // is then simply never assigned by this code.
            if (storage.CompressionLevel != null)
            {
                writer.WriteElementString("compression", storage.CompressionLevel.ToString());
            }
        }

        /// <summary>
        /// Called by ReadElementChildrenList with a child element. A compression child is parsed
        /// here, and all other children are segment fields or LOBs.
        /// </summary>
        private static void ReadHeapTableStorage(XPathNavigator n, ObjectModel.DatabaseObjects.TableStorage storage, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "compression")
            {
                storage.CompressionLevel = CompressionLevel.Parse(n.Value);
                return;
            }
            ReadSegmentStorage(n, storage, state, filteringDataSource);
        }

        private static void WritePartitionedHeapTableStorage(XmlWriter writer, IPartitionedHeapTableStorage storage)
        {
            // Every attribute of the storage element (partType, rangeIntervalExpression, partCount
            // and the reference or subpartition attributes) is written before the first child
            // element. XmlWriter does not allow attributes after content.
            writer.WriteAttributeString("partType", storage.PartitioningType.ToString());
            if (storage.PartitioningType == PartitioningType.Range && !String.IsNullOrEmpty(storage.RangeIntervalExpression))
            {
                writer.WriteAttributeString("rangeIntervalExpression", storage.RangeIntervalExpression);
            }
            // partCount records the partitions present at write time. On read, skipped system
            // partitions make the rebuilt list shorter. For example, partCount 4 with two SYS_P
            // names and the ignore options set produces a constructor count of 4 but only 2
            // partitions in the list.
            writer.WriteAttributeString("partCount", storage.Partitions.Count.ToString());
            if (storage.PartitioningType == PartitioningType.Reference)
            {
                WriteAttribute(writer, "referencePartitionKey", storage.ReferencePartitionKey);
            }
            else
            {
                // These three attributes are written for every non-reference storage, matching the
                // version 3 reader, which parses isAutomatic, subPartType and defSubpartCount in
                // that branch.
                writer.WriteAttributeString("isAutomatic", storage.IsAutomatic.ToString());
                writer.WriteAttributeString("subPartType", storage.SubpartitioningType.ToString());
                writer.WriteAttributeString("defSubpartCount", storage.SubpartitionTemplate.SubpartitionCount.ToString());
            }
            // A partitioned heap stores its level in a compressionLevel element, while a plain
            // heap uses a compression element. Each reader only recognises its own name.
            writer.WriteElementString("compressionLevel", storage.CompressionLevel.ToString().ToLower());
            // Partition field lists and segment elements come before the partition elements. The
            // partition field lists are read back in document order, so the field order is kept.
            WritePartitionedStorage(writer, storage);
            foreach (var htp in storage.Partitions)
            {
                // Each partition's identity travels as attributes so the reader can build the
                // HeapTablePartition before reading its child elements.
                writer.WriteStartElement("partition");
                WriteAttribute(writer, "name", htp.Name);
                WriteAttribute(writer, "value", htp.Value);
                WriteAttribute(writer, "partNumber", htp.PartNumber.ToString());
                WriteAttribute(writer, "partitionIndexing", htp.PartitionIndexing.ToString());
                // subPartCount is written unconditionally because the reader converts it with
                // Convert.ToInt32 on GetAttribute, and that throws on the empty string a missing
                // attribute would give.
                writer.WriteAttributeString("subPartCount", htp.Subpartitions.Count.ToString());
                WriteHeapTablePartition(writer, htp);
                writer.WriteEndElement();
            }
            // The reader has no case for this element, so it passes down through
            // ReadPartitionedStorage and ReadSegmentStorage to ReadStorage, which ignores it. The
            // template count reaches the reader through the defSubpartCount attribute instead.
            writer.WriteElementString("subpartitionCount", storage.SubpartitionTemplate.SubpartitionCount.ToString());
            foreach (var sp in storage.SubpartitionTemplate)
            {
                // Template entries are rebuilt into SubpartitionTemplate by the
                // subpartitionTemplate case of ReadPartitionedHeapTableStorage.
                writer.WriteStartElement("subpartitionTemplate");
                WriteAttribute(writer, "name", sp.Name);
                WriteAttribute(writer, "value", sp.Value);
                WriteAttribute(writer, "subPartNumber", sp.SubPartNumber.ToString());
                // partitionIndexing is also written as a child element by WriteSubpartition when
                // it is set. ReadSubpartition applies that element after construction, so when
                // present it replaces the attribute value.
                WriteAttribute(writer, "partitionIndexing", sp.PartitionIndexing.ToString());
                WriteSubpartition(writer, sp);
                WriteInMemoryElements(writer, sp);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// inMemory is always written. The four optional settings are written only when they are
        /// non-null. All values are lowercased, so the readers' ValueAsBoolean, which follows XML
        /// Schema boolean rules, accepts "true" and "false" where "True" would fail.
        /// </summary>
        private static void WriteInMemoryElements(XmlWriter writer, IInMemory im)
        {
            writer.WriteElementString("inMemory", im.InMemory.ToString().ToLower());
            if (im.InMemoryDuplicate != null)
            {
                writer.WriteElementString("inMemoryDuplicate", im.InMemoryDuplicate.ToString().ToLower());
            }
            if (im.InMemoryMemCompress != null)
            {
                writer.WriteElementString("inMemoryMemCompress", im.InMemoryMemCompress.ToString().ToLower());
            }
            if (im.InMemoryPriority != null)
            {
                writer.WriteElementString("inMemoryPriority", im.InMemoryPriority.ToString().ToLower());
            }
            if (im.InMemoryDistribute != null)
            {
                writer.WriteElementString("inMemoryDistribute", im.InMemoryDistribute.ToString().ToLower());
            }
        }

        /// <summary>
        /// Handles the child elements of a partitioned heap storage. Partition-specific names are
        /// handled here and everything else goes to ReadPartitionedStorage.
        /// </summary>
        private static void ReadPartitionedHeapTableStorage(XPathNavigator n, ObjectModel.DatabaseObjects.PartitionedHeapTableStorage phts, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "compressionLevel":
                    phts.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                case "partition":
                    var partitionName = ReadAttribute(n, "name");
                    // The options are static SchemaObject state read for every partition element.
                    // Ignoring requires IgnoreSystemPartitions and at least one of the two include
                    // options. For example, Ignore on, IncludeAllStorage off and
                    // IncludeStoragePartitioning on gives true, while Ignore on with both includes
                    // off keeps system partitions.
                    var ignoreSystemPartitions = ObjectModel.DatabaseObjects.SchemaObject.Options[Option.IgnoreSystemPartitions] && (ObjectModel.DatabaseObjects.SchemaObject.Options[Option.IncludeAllStorage] || ObjectModel.DatabaseObjects.SchemaObject.Options[Option.IncludeStoragePartitioning]);
                    // Ignore system generated partitions when these options are set.
                    // Note: Only check partition names, since subpartitions are not system named.
                    if ((partitionName == null || partitionName.StartsWith("sys_p", StringComparison.InvariantCultureIgnoreCase)) && ignoreSystemPartitions)
                    {
                        // A skipped partition is neither read nor added. A partition with no name
                        // attribute counts as system generated when ignoring is on.
                        return;
                    }
                    var partitionValue = ReadAttribute(n, "value");
                    var partitionNumber = ReadAttribute(n, "partNumber");
                    var partitionIndexing = PartitionIndexing.Parse(ReadAttribute(n, "partitionIndexing"));
                    int number;
                    // A missing or non-numeric partNumber leaves number at 0 rather than throwing. The
                    // same holds for the other TryParse calls on partition and subpartition
                    // numbers.
                    Int32.TryParse(partitionNumber, out number);
                    // Unlike the TryParse calls, this conversion throws when subPartCount is
                    // missing or non-numeric.
                    var subpartitionCount = Convert.ToInt32(n.GetAttribute("subPartCount", ""));
                    // Each partition takes its partitioning type from the parent storage rather
                    // than from its own XML.
                    var htp = new ObjectModel.DatabaseObjects.HeapTablePartition(partitionName,
                                                                partitionValue, number,
                                                                subpartitionCount,
                                                                phts.PartitioningType,
                                                                partitionIndexing,
                                                                null);
                    // The partition's children (segment fields, compression, in-memory settings
                    // and subpartitions) are read before it is appended, so Partitions keeps
                    // document order.
                    DatabaseSerializer.ReadElementChildrenList(n, htp, ReadHeapTablePartition, state, filteringDataSource);
                    phts.Partitions.Add(htp);
                    break;
                case "subpartitionTemplate":
                    var subpartitionName = ReadAttribute(n, "name");
                    var subpartitionValue = ReadAttribute(n, "value");
                    var subpartitionIndexing = PartitionIndexing.Parse(ReadAttribute(n, "partitionIndexing"));
                    int subpartitionNumber;
                    Int32.TryParse(ReadAttribute(n, "subPartNumber"), out subpartitionNumber);
                    var htsp = new ObjectModel.DatabaseObjects.HeapTableSubpartition(subpartitionName,
                                                    subpartitionValue,
                                                    subpartitionNumber,
                                                    subpartitionIndexing,
                                                    null);
                    DatabaseSerializer.ReadElementChildrenList(n, htsp, ReadSubpartition, state, filteringDataSource);
                    phts.SubpartitionTemplate.Add(htsp);
                    break;
                // The reference key arrives as an attribute and is consumed by the constructor, so
                // an element of this name is deliberately ignored.
                case "referencePartitionKey":
                    break;
                default:
                    ReadPartitionedStorage(n, phts, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Writes partition content in the order segment fields, compression, in-memory settings,
        /// then subpartition elements. ReadHeapTablePartition dispatches on these names in any
        /// order.
        /// </summary>
        private static void WriteHeapTablePartition(XmlWriter writer, IHeapTablePartition storage)
        {
            WritePartition(writer, storage);
            writer.WriteElementString("compression", storage.CompressionLevel.ToString());
            // The partition is cast to IInMemory so the shared in-memory writer can be used for
            // both partitions and subpartitions.
            WriteInMemoryElements(writer, (IInMemory)storage);
            foreach (var htsp in storage.Subpartitions)
            {
                // No partitionIndexing attribute is written here, so the reader's attribute lookup
                // yields null. The value returns through the partitionIndexing child element that
                // WriteSubpartition emits and ReadSubpartition applies.
                writer.WriteStartElement("subpartition");
                WriteAttribute(writer, "name", htsp.Name);
                WriteAttribute(writer, "value", htsp.Value);
                WriteAttribute(writer, "subPartNumber", htsp.SubPartNumber.ToString());
                WriteHeapTableSubpartition(writer, htsp);
                writer.WriteEndElement();
            }
        }
        
        /// <summary>
        /// The in-memory cases are handled here because ReadPartition's fallback chain (segment
        /// storage, then ReadStorage) has no cases for them, so they would otherwise be dropped.
        /// </summary>
        private static void ReadHeapTablePartition(XPathNavigator n, ObjectModel.DatabaseObjects.HeapTablePartition htp, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "compression":
                    htp.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                case "inMemory":
                    // ValueAsBoolean accepts only true, false, 1 and 0, which is why
                    // WriteInMemoryElements lowercases the value.
                    htp.InMemory = n.ValueAsBoolean;
                    break;
                case "inMemoryDistribute":
                    htp.InMemoryDistribute = InMemoryDistribute.Parse(n.Value);
                    break;
                case "inMemoryDuplicate":
                    htp.InMemoryDuplicate = InMemoryDuplicate.Parse(n.Value);
                    break;
                case "inMemoryMemCompress":
                    htp.InMemoryMemCompress = InMemoryMemCompress.Parse(n.Value);
                    break;
                case "inMemoryPriority":
                    htp.InMemoryPriority = InMemoryPriority.Parse(n.Value);
                    break;
                case "subpartition":
                    var subpartitionName = ReadAttribute(n, "name");
                    var subpartitionValue = ReadAttribute(n, "value");
                    var subpartitionNumber = ReadAttribute(n, "subPartNumber");
                    var subpartitionIndexing = PartitionIndexing.Parse(ReadAttribute(n, "partitionIndexing"));
                    int number;
                    // A missing or unparsable subPartNumber leaves number at 0.
                    Int32.TryParse(subpartitionNumber, out number);
                    var htsp = new ObjectModel.DatabaseObjects.HeapTableSubpartition(subpartitionName,
                                                                                subpartitionValue,
                                                                                number,
                                                                                subpartitionIndexing,
                                                                                null);
                    DatabaseSerializer.ReadElementChildrenList(n, htsp, ReadHeapTableSubpartition, state, filteringDataSource);
                    htp.Subpartitions.Add(htsp);
                    break;
                default:
                    ReadPartition(n, htp, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Subpartition content goes in the order tablespace, partitionIndexing, compression,
        /// in-memory settings, then one lobSubpartition element per LOB, each identified by column
        /// name and LOB type attributes.
        /// </summary>
        private static void WriteHeapTableSubpartition(XmlWriter writer, IHeapTableSubpartition storage)
        {
            WriteSubpartition(writer, storage);
            writer.WriteElementString("compression", storage.CompressionLevel.ToString());
            WriteInMemoryElements(writer, storage);
            foreach (var lob in storage.LobSubpartitions)
            {
                writer.WriteStartElement("lobSubpartition");
                WriteAttribute(writer, "columnName", lob.ColumnName);
                // The LOB type is written in its ToString case. The reader parses it
                // case-insensitively.
                WriteAttribute(writer, "type", lob.LobType.ToString());
                WriteLobSubpartition(writer, lob);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Handles compression, in-memory and LOB subpartition children and passes the rest to
        /// ReadSubpartition. ReadSubpartition has its own in-memory cases, so those names are
        /// recognised at either level.
        /// </summary>
        private static void ReadHeapTableSubpartition(XPathNavigator n, ObjectModel.DatabaseObjects.HeapTableSubpartition htsp, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "compression":
                    htsp.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                case "inMemory":
                    htsp.InMemory = n.ValueAsBoolean;
                    break;
                case "inMemoryDistribute":
                    htsp.InMemoryDistribute = InMemoryDistribute.Parse(n.Value);
                    break;
                case "inMemoryDuplicate":
                    htsp.InMemoryDuplicate = InMemoryDuplicate.Parse(n.Value);
                    break;
                case "inMemoryMemCompress":
                    htsp.InMemoryMemCompress = InMemoryMemCompress.Parse(n.Value);
                    break;
                case "inMemoryPriority":
                    htsp.InMemoryPriority = InMemoryPriority.Parse(n.Value);
                    break;
                case "lobSubpartition":
                    var columnName = ReadAttribute(n, "columnName");
                    // A missing or unknown type attribute falls back to LobType.Lob instead of
                    // throwing.
                    if (!Enum.TryParse(DatabaseSerializer.ReadAttribute(n, "type"), true, out LobType type))
                    {
                        type = LobType.Lob;
                    }
                    var lob = new ObjectModel.DatabaseObjects.LobSubpartition(columnName, type);
                    DatabaseSerializer.ReadElementChildrenList(n, lob, ReadLobSubpartition, state, filteringDataSource);
                    htsp.LobSubpartitions.Add(lob);
                    break;
                default:
                    ReadSubpartition(n,htsp, state, filteringDataSource);
                    break;
            }
        }
        #endregion

        #region Non-Partitioned Index Storage
        /// <summary>
        /// A non-partitioned index has segment elements plus a lowercased compressionLevel element.
        /// ReadNonPartIndexStorage also accepts the compressionEnabled and compressionPrefix forms.
        /// </summary>
        private static void WriteNonPartIndexStorage(XmlWriter writer, IIndexStorage storage)
        {
            WriteSegmentStorage(writer, storage);
            writer.WriteElementString("compressionLevel", storage.CompressionLevel.ToString().ToLower());
        }
        #endregion

        #region External Index Storage
        /// <summary>
        /// External storage carries no storage details, so only the version and type attributes
        /// appear in its element.
        /// </summary>
        private static void WriteExternalStorage(XmlWriter writer, ObjectModel.DatabaseObjects.ExternalStorage storage)
        {
            // Nothing to write 
        }
        #endregion

        /// <summary>
        /// Three compression forms can appear, and later elements can overwrite earlier ones. For
        /// example, compressionPrefix 2 followed by compressionEnabled true keeps prefix
        /// compression, whereas compressionEnabled true followed by compressionPrefix 2 ends with
        /// prefix compression replacing RowStoreBasic. A compressionLevel element always sets the
        /// level directly.
        /// </summary>
        private static void ReadNonPartIndexStorage(XPathNavigator n, ObjectModel.DatabaseObjects.IndexStorage storage, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "compressionEnabled":
                    SetCompressionFromCompressionEnabled(storage, n.ValueAsBoolean);
                    break;
                case "compressionPrefix":
                    SetCompressionFromPrefix(storage, n);
                    break;
                case "compressionLevel":
                    storage.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                default:
                    ReadSegmentStorage(n, storage, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Convert.ToByte limits the prefix to 0 through 255 and throws outside that range. A
        /// prefix of 0 leaves the current level untouched, while "3" sets PrefixCompression(3).
        /// </summary>
        private static void SetCompressionFromPrefix(ICompression storage, XPathNavigator compressionPrefixElement)
        {
            var compressionPrefix = Convert.ToByte(compressionPrefixElement.Value);
            if (compressionPrefix > 0)
            {
                storage.CompressionLevel = CompressionLevel.PrefixCompression(compressionPrefix);
            }
        }

        /// <summary>
        /// A false value always sets NoCompress, even over a prefix level set earlier. A true value
        /// sets RowStoreBasic only when no level has been set yet.
        /// </summary>
        private static void SetCompressionFromCompressionEnabled(ICompression storage, bool compressionEnabled)
        {
            if (compressionEnabled) // Only applies if storage.CompressionLevel is not set to prefix compression
            {
                if (storage.CompressionLevel == null)
                {
                    storage.CompressionLevel = CompressionLevel.RowStoreBasic;
                }
            }
            else
            {
                storage.CompressionLevel = CompressionLevel.NoCompress;
            }
        }

        #region Partitioned Index Storage
        /// <summary>
        /// All attributes are written before the compressionLevel element, as XmlWriter requires.
        /// The reader needs every one of them before it can construct a PartitionedIndexStorage.
        /// </summary>
        private static void WritePartitionedIndexStorage(XmlWriter writer, IPartitionedIndexStorage storage)
        {
            writer.WriteAttributeString("partType", storage.PartitioningType.ToString());
            writer.WriteAttributeString("subPartType", storage.SubpartitioningType.ToString());
            writer.WriteAttributeString("partCount", storage.Partitions.Count.ToString());
            writer.WriteAttributeString("global", storage.Global.ToString().ToLower());
            // The level is read through IIndexStorage.
            writer.WriteElementString("compressionLevel", ((IIndexStorage)storage).CompressionLevel.ToString().ToLower());
            WritePartitionedStorage(writer, storage);
            foreach (var ip in storage.Partitions)
            {
                // Both partition kinds share one collection. The element name, iotPartition or
                // indexPartition, is what tells the reader which class to rebuild.
                var iotPartition = ip as IIOTPartition;
                if (iotPartition != null)
                {
                    writer.WriteStartElement("iotPartition");
                    WriteAttribute(writer, "name", iotPartition.Name);
                    WriteAttribute(writer, "value", iotPartition.Value);
                    WriteAttribute(writer, "partNumber", iotPartition.PartNumber.ToString());
                    WriteAttribute(writer, "compressionLevel", iotPartition.CompressionLevel);
                    WriteIotPartition(writer, iotPartition);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("indexPartition");
                    WriteAttribute(writer, "name", ip.Name);
                    WriteAttribute(writer, "value", ip.Value);
                    WriteAttribute(writer, "partNumber", ip.PartNumber.ToString());
                    // Only index partitions carry subPartCount. The reader converts it from
                    // ReadAttribute, which returns null when the attribute is absent, and
                    // Convert.ToInt32 turns null into 0 rather than throwing.
                    writer.WriteAttributeString("subPartCount", ip.Subpartitions.Count.ToString());
                    WriteAttribute(writer, "compressionLevel", ip.CompressionLevel);
                    WriteIndexPartition(writer, ip);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Handles the compression forms, the two partition kinds and the global element. Other
        /// children go to ReadPartitionedStorage, which appends partition fields and falls back to
        /// segment storage.
        /// </summary>
        private static void ReadPartitionedIndexStorage(XPathNavigator n, ObjectModel.DatabaseObjects.PartitionedIndexStorage pios,
            DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                // Index Storage has a quirk in that some Index Storages have a compressionEnabled flag and other have a compressionPrefix
                // There is also a compressionLevel element
                case "compressionEnabled":
                    SetCompressionFromCompressionEnabled(pios, n.ValueAsBoolean);
                    break;
                case "compressionPrefix":
                    SetCompressionFromPrefix(pios, n);
                    break;
                case "compressionLevel":
                    pios.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                case "iotPartition":
                    var partitionName = ReadAttribute(n, "name");
                    var partitionValue = ReadAttribute(n, "value");
                    var partitionNumber = ReadAttribute(n, "partNumber");
                    // The partition's compression comes from its attribute here. A
                    // compressionLevel child element, written by WriteIndexPartition when the
                    // level is non-null, is read later and replaces it.
                    var compressionLevel = CompressionLevel.Parse(ReadAttribute(n, "compressionLevel"));
                    int number;
                    Int32.TryParse(partitionNumber, out number);
                    var iotPartition = new ObjectModel.DatabaseObjects.IOTPartition(partitionName,
                                                                  partitionValue,
                                                                  number, pios.PartitioningType) { CompressionLevel = compressionLevel};
                    // ReadIotPartition handles overflowStorage and then forwards everything else
                    // to ReadIndexPartition with global set to true.
                    DatabaseSerializer.ReadElementChildrenList(n, iotPartition, ReadIotPartition, state, filteringDataSource);
                    pios.Partitions.Add(iotPartition);
                    break;
                case "indexPartition":
                    var ipName = ReadAttribute(n, "name");
                    var ipValue = ReadAttribute(n, "value");
                    var ipPartNumber = ReadAttribute(n, "partNumber");
                    var ipCompressionLevel = CompressionLevel.Parse(ReadAttribute(n, "compressionLevel"));
                    int ipNum;
                    Int32.TryParse(ipPartNumber, out ipNum);
                    // A missing subPartCount yields 0 here, because ReadAttribute returns null and
                    // Convert.ToInt32 of a null string is 0.
                    var subpartitionCount = Convert.ToInt32(ReadAttribute(n, "subPartCount"));
                    var ip = new ObjectModel.DatabaseObjects.IndexPartition(ipName,
                                                      ipValue,
                                                      ipNum,
                                                      subpartitionCount, pios.PartitioningType) { CompressionLevel = ipCompressionLevel};
                        
                    // ReadElementChildrenList calls back with four arguments, so the lambda
                    // captures pios.Global to supply the fifth. Each subpartition then receives
                    // the parent storage's global flag.
                    DatabaseSerializer.ReadElementChildrenList(n, ip, (navigator, indexPartition, deserializerState, source) => ReadIndexPartition(navigator, indexPartition, deserializerState, source, pios.Global), state, filteringDataSource);
                    pios.Partitions.Add(ip);
                    break;
                case "global":
                    // Global state is already detected (before children read) before this method is called,
                    break;
                default:
                    ReadPartitionedStorage(n, pios, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Writes segment fields, then unusable, then subpartition elements, and finally
        /// compressionLevel when it is set. ReadIndexPartition accepts these children in any order.
        /// </summary>
        private static void WriteIndexPartition(XmlWriter writer, IIndexPartition storage)
        {
            WritePartition(writer,storage);

            writer.WriteElementString("unusable", storage.Unusable.ToString().ToLower());
            foreach (var subp in storage.Subpartitions)
            {
                writer.WriteStartElement("subpartition");
                WriteAttribute(writer, "name", subp.Name);
                WriteAttribute(writer, "value", subp.Value);
                WriteAttribute(writer, "subPartNumber", subp.SubPartNumber.ToString());
                // Subpartition compression travels as an attribute, and the reader passes it to
                // CompressionLevel.Parse before constructing the subpartition.
                WriteAttribute(writer, "compressionLevel", subp.CompressionLevel);
                WriteSubpartition(writer, subp);
                writer.WriteElementString("unusable", subp.Unusable.ToString().ToLower());
                writer.WriteEndElement();
            }
            if (storage.CompressionLevel != null)
            {
                writer.WriteElementString("compressionLevel", storage.CompressionLevel.ToString().ToLower());
            }
        }

        /// <summary>
        /// The global flag is supplied by the caller, not read from XML. IOT partitions always pass
        /// true, and index partitions pass their storage's Global value.
        /// </summary>
        private static void ReadIndexPartition(XPathNavigator n, ObjectModel.DatabaseObjects.IndexPartition ip, DeserializerState state,
            IFilteringDataSource filteringDataSource, bool global)
        {
            switch (n.Name)
            {
                case "subpartition":
                    var subpartName = ReadAttribute(n, "name");
                    var subpartValue = ReadAttribute(n, "value");
                    var subpartNumber = ReadAttribute(n, "subPartNumber");
                    var subpartCompression = CompressionLevel.Parse(ReadAttribute(n, "compressionLevel"));
                    var subpartIndexing = PartitionIndexing.Parse(ReadAttribute(n, "partitionIndexing"));
                    int number;
                    Int32.TryParse(subpartNumber, out number);
                    var isp = new ObjectModel.DatabaseObjects.IndexSubpartition(subpartName,
                                                              subpartValue,
                                                              number, 
                                                              subpartIndexing,
                                                              null, global)
                        {
                            CompressionLevel = subpartCompression
                        };
                    DatabaseSerializer.ReadElementChildrenList(n, isp, ReadIndexSubpartition, state, filteringDataSource);
                    ip.Subpartitions.Add(isp);
                    break;
                case "unusable":
                    ip.Unusable = n.ValueAsBoolean;
                    break;
                case "compressionLevel":
                    ip.CompressionLevel = CompressionLevel.Parse(n.Value);
                    break;
                case "compressionEnabled":
                    // Only the element's presence is checked. Its text is ignored, so
                    // compressionEnabled false also sets RowStoreBasic here, unlike
                    // SetCompressionFromCompressionEnabled at storage level.
                    ip.CompressionLevel = CompressionLevel.RowStoreBasic;
                    break;
                default:
                    ReadPartition(n, ip, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// IOT storage writes no general storage or segment elements of its own. Any segment
        /// settings live inside the nested overflowStorage element, which is written only when
        /// overflow storage exists.
        /// </summary>
        private static void WriteIotStorage(XmlWriter writer, IIOTStorage storage)
        {
            writer.WriteElementString("mappingTable", storage.MappingTable.ToString().ToLower());
            writer.WriteElementString("pctThreshold", storage.PctThreshold.ToString());
            if (storage.OverflowStorage != null)
            {
                writer.WriteStartElement("overflowStorage");
                WriteSegmentStorage(writer, storage.OverflowStorage);
                writer.WriteEndElement();
            }
            WriteProperty(writer, "overflowColumn", storage.OverflowColumn);
        }

        /// <summary>
        /// There is no default branch, so any element other than these four is ignored for IOT
        /// storage.
        /// </summary>
        private static void ReadIotStorage(XPathNavigator n, ObjectModel.DatabaseObjects.IndexOrganizedStorage ios, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "mappingTable":
                    ios.MappingTable = n.ValueAsBoolean;
                    break;
                case "pctThreshold":
                    // Convert.ToByte limits the threshold to 0 through 255 and throws on values
                    // outside that range or on non-numeric text.
                    ios.PctThreshold = Convert.ToByte(n.Value);
                    break;
                case "overflowStorage":
                    // The overflowStorage element's children are segment fields, so a fresh
                    // SegmentStorage is filled from them and then attached.
                    var overflowStorage = new ObjectModel.DatabaseObjects.SegmentStorage();
                    DatabaseSerializer.ReadElementChildrenList(n, overflowStorage, ReadSegmentStorage, state, filteringDataSource);
                    ios.OverflowStorage = overflowStorage;
                    break;
                case "overflowColumn":
                    ios.OverflowColumn = n.Value;
                    break;
            }
        }

        /// <summary>
        /// Index partition content comes first, then an optional overflowStorage element.
        /// ReadIotPartition checks for that name before deferring to ReadIndexPartition.
        /// </summary>
        private static void WriteIotPartition(XmlWriter writer, IIOTPartition storage)
        {
            WriteIndexPartition(writer, storage);
            if (storage.OverflowStorage != null)
            {
                writer.WriteStartElement("overflowStorage");
                WriteSegmentStorage(writer, storage.OverflowStorage);
                writer.WriteEndElement();
            }
        }

        private static void ReadIotPartition(XPathNavigator n, ObjectModel.DatabaseObjects.IOTPartition iotp,
            DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "overflowStorage")
            {
                var os = new ObjectModel.DatabaseObjects.SegmentStorage();
                DatabaseSerializer.ReadElementChildrenList(n, os, ReadSegmentStorage, state, filteringDataSource);
                iotp.OverflowStorage = os;
                return;
            }
            // IOT partitions are always read as global, so any subpartitions they contain are
            // built with global set to true.
            ReadIndexPartition(n, iotp, state, filteringDataSource, true);
        }

        #endregion

        #region Lob Storage
        /// <summary>
        /// The type and column attributes come before WriteStorage starts writing child elements,
        /// as XmlWriter requires. The type is lowercased, and ReadSegmentStorage parses it
        /// case-insensitively.
        /// </summary>
        private static void WriteLobPartition(XmlWriter writer, ILobPartition storage)
        {
            WriteAttribute(writer, "type", storage.LobType.ToString().ToLower());
            WriteAttribute(writer, "column", storage.ColumnName);
            WriteStorage(writer, storage);
            // The null-conditional comparison is false when SegmentName is null, so both null and
            // empty names are left out.
            if (storage.SegmentName?.Length > 0)
            {
                writer.WriteElementString("segment", storage.SegmentName);
            }
            writer.WriteElementString("securefile", storage.SecureFile.ToString().ToLower());
            if (storage.InRowStorage != null)
            {
                writer.WriteElementString("inrow", storage.InRowStorage.ToString().ToLower());
            }
            if (storage.Chunk != null)
            {
                writer.WriteElementString("chunk", storage.Chunk.ToString());
            }
            WriteProperty(writer, "pctversion", storage.PctVersion);
            WriteProperty(writer, "freepools", storage.Freepools);
            if (storage.XmlTypeStorageType != null)
            {
                writer.WriteElementString("xmltypestoragetype", storage.XmlTypeStorageType.ToString().ToLower());
            }
            if (storage.Cache != null)
            {
                writer.WriteElementString("cache", storage.Cache.ToString().ToLower());
            }
            WriteProperty(writer, "compression", storage.Compression, DatabaseSerializer.ToStringLower);
            WriteProperty(writer, "deduplicate", storage.Deduplicate, DatabaseSerializer.ToStringLower);
        }

        /// <summary>
        /// Handles LOB-specific children and passes the rest to ReadStorage for tablespace, extent
        /// and buffer pool settings. Enum values are parsed case-insensitively to match the
        /// lowercased writer output.
        /// </summary>
        private static void ReadLobPartition(XPathNavigator n, ObjectModel.DatabaseObjects.LobPartition lob, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "securefile":
                    lob.SecureFile = n.ValueAsBoolean;
                    break;
                case "inrow":
                    lob.InRowStorage = n.ValueAsBoolean;
                    break;
                case "chunk":
                    // ValueAsInt throws when the chunk text is not a valid integer.
                    lob.Chunk = n.ValueAsInt;
                    break;
                case "pctversion":
                    lob.PctVersion = Convert.ToByte(n.Value);
                    break;
                case "freepools":
                    // Convert.ToDecimal and the writer's ToString both use the current culture.
                    lob.Freepools = Convert.ToDecimal(n.Value);
                    break;
                case "cache":
                    lob.Cache = (LobCache)Enum.Parse(typeof(LobCache), n.Value, true);
                    break;
                case "compression":
                    lob.Compression = (LobCompression)Enum.Parse(typeof(LobCompression), n.Value, true);
                    break;
                case "deduplicate":
                    lob.Deduplicate = n.ValueAsBoolean;
                    break;
                case "segment":
                    lob.SegmentName = n.Value;
                    break;
                case "xmltypestoragetype":
                    // The storage type is kept only for XMLType LOBs. The LOB type was fixed by
                    // the constructor from the lob element's type attribute before the children
                    // were read.
                    if (lob.LobType != LobType.Xmltype)
                        break;
                    lob.XmlTypeStorageType = (XmlTypeStorageTypeEnum)Enum.Parse(typeof(XmlTypeStorageTypeEnum), n.Value, true);
                    break;
                default:
                    ReadStorage(n, lob);
                    break;
            }
        }

        /// <summary>
        /// A LOB subpartition carries only its secureFile flag and an optional tablespace. Its
        /// column and type are written as attributes by WriteHeapTableSubpartition.
        /// </summary>
        private static void WriteLobSubpartition(XmlWriter writer, ILobSubpartition storage)
        {
            writer.WriteElementString("secureFile", storage.SecureFile.ToString().ToLower());
            WriteProperty(writer, "tablespace", storage.Tablespace);
        }

        /// <summary>
        /// There is no default branch, so unknown children are ignored. The column name comes from
        /// the constructor attribute, so a columnName element is skipped.
        /// </summary>
        private static void ReadLobSubpartition(XPathNavigator n, ObjectModel.DatabaseObjects.LobSubpartition lsp,
            DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "columnName":
                    break;
                case "secureFile":
                    lsp.SecureFile = n.ValueAsBoolean;
                    break;
                case "tablespace":
                    lsp.Tablespace = n.Value;
                    break;
            }
        }
        #endregion

        #region Common deserialisation logic
        /// <summary>
        /// Segment elements first, then one element per partition field and per subpartition field.
        /// ReadPartitionedStorage appends them in document order, which keeps the key column order.
        /// </summary>
        private static void WritePartitionedStorage(XmlWriter writer, IPartitionedStorage storage)
        {
            WriteSegmentStorage(writer, storage);
            foreach (var field in storage.PartitionFields)
            {
                WriteProperty(writer, "partitionField", field);
            }
            foreach (var field in storage.SubpartitionFields)
            {
                WriteProperty(writer, "subpartitionField", field);
            }
        }

        /// <summary>
        /// The two type names are skipped because partitioning types come from the storage
        /// element's attributes at construction. Everything else falls to ReadSegmentStorage.
        /// </summary>
        private static void ReadPartitionedStorage(XPathNavigator n,
            ObjectModel.DatabaseObjects.PartitionedStorage ps,
            DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "partitionField":
                    ps.PartitionFields.Add(n.Value);
                    break;
                case "subpartitionField":
                    ps.SubpartitionFields.Add(n.Value);
                    break;
                case "partitioningType":
                    // Read by the serializer
                    break;
                case "subpartitioningType":
                    // Read by the serializer
                    break;
                default:
                    ReadSegmentStorage(n, ps, state, filteringDataSource);
                    break;
            }
        }

        private static void WritePartition(XmlWriter writer, IPartition storage)
        {
            WriteSegmentStorage(writer, storage);
        }

        /// <summary>
        /// Name and value are constructor arguments taken from attributes, so elements with those
        /// names are skipped. Everything else is treated as segment storage.
        /// </summary>
        private static void ReadPartition(XPathNavigator n, ObjectModel.DatabaseObjects.Partition p, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "name":
                    // Read by the serializer
                    break;
                case "value":
                    // Read by the serializer
                    break;
                default:
                    ReadSegmentStorage(n, p, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Subpartitions carry only tablespace and partitionIndexing elements, plus unusable for
        /// index subpartitions. No segment elements are written for them.
        /// </summary>
        private static void WriteSubpartition(XmlWriter writer, ISubpartition storage)
        {
            WriteProperty(writer, "tablespace", storage.Tablespace);
            WriteProperty(writer, "partitionIndexing", storage.PartitionIndexing);
            // Write out index-specific subpartition fields, if applicable
            WriteIndexSubpartition(writer, storage as IIndexSubpartition);
        }

        /// <summary>
        /// A null argument means the caller's subpartition is not an index subpartition, because
        /// the as cast in WriteSubpartition yields null.
        /// </summary>
        private static void WriteIndexSubpartition(XmlWriter writer, IIndexSubpartition indexSubpartition)
        {
            if (indexSubpartition == null) // Not an index subpartition, so no further work required
                return;
            // Unusable is lowercased and written through the string overload, so
            // ReadIndexSubpartition's ValueAsBoolean can parse it.
            WriteProperty(writer, "unusable", indexSubpartition.Unusable.ToString().ToLower());
        }

        /// <summary>
        /// Takes unusable for index subpartitions and passes all other children to
        /// ReadSubpartition.
        /// </summary>
        private static void ReadIndexSubpartition(XPathNavigator n, ObjectModel.DatabaseObjects.IndexSubpartition sp, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "unusable")
            {
                sp.Unusable = n.ValueAsBoolean;
                return;
            }
            ReadSubpartition(n, sp, state, filteringDataSource);
        }

        /// <summary>
        /// There is no segment fallback, so subpartitions keep only in-memory settings, tablespace
        /// and partitionIndexing. Any other element is ignored by the default branch.
        /// </summary>
        private static void ReadSubpartition(XPathNavigator n, ObjectModel.DatabaseObjects.Subpartition sp, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "name":
                    break;
                case "value":
                    break;
                case "subPartNumber":
                    // Read by the serializer
                    break;
                case "inMemory":
                    sp.InMemory = n.ValueAsBoolean;
                    break;
                case "inMemoryDistribute":
                    sp.InMemoryDistribute = InMemoryDistribute.Parse(n.Value);
                    break;
                case "inMemoryDuplicate":
                    sp.InMemoryDuplicate = InMemoryDuplicate.Parse(n.Value);
                    break;
                case "inMemoryMemCompress":
                    sp.InMemoryMemCompress = InMemoryMemCompress.Parse(n.Value);
                    break;
                case "inMemoryPriority":
                    sp.InMemoryPriority = InMemoryPriority.Parse(n.Value);
                    break;
                case "tablespace":
                    sp.Tablespace = n.Value;
                    break;
                case "partitionIndexing":
                    // This runs after the constructor, so a partitionIndexing element replaces any
                    // value taken from the attribute.
                    sp.PartitionIndexing = PartitionIndexing.Parse(n.Value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Storage fields, then pctfree, pctused and initrans, then one lob element per LOB
        /// partition. The writer never emits varray elements. A varray LOB is written as a lob
        /// element with type "varray", which ReadSegmentStorage parses back case-insensitively.
        /// </summary>
        private static void WriteSegmentStorage(XmlWriter writer, ISegmentStorage storage)
        {
            WriteStorage(writer, storage);
            WriteProperty(writer, "pctfree", storage.PctFree);
            WriteProperty(writer, "pctused", storage.PctUsed);
            WriteProperty(writer, "initrans", storage.IniTrans);
            foreach (var lob in storage.LobPartitions)
            {
                writer.WriteStartElement("lob");
                WriteLobPartition(writer, lob);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The central fallback for segment-level children. Values that are not numeric or fall
        /// outside 0 through 255 make Convert.ToByte throw, for example pctfree "300".
        /// </summary>
        private static void ReadSegmentStorage(XPathNavigator n, ObjectModel.DatabaseObjects.SegmentStorage storage,
            DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "pctfree":
                    storage.PctFree = Convert.ToByte(n.Value);
                    break;
                case "pctused":
                    storage.PctUsed = Convert.ToByte(n.Value);
                    break;
                case "initrans":
                    storage.IniTrans = Convert.ToByte(n.Value);
                    break;
                case "lob":
                    // Lob is the default when the type attribute is missing or unknown, because
                    // the empty catch swallows the parse exception.
                    var type = LobType.Lob;
                    try
                    {
                        type = (LobType)Enum.Parse(typeof(LobType), DatabaseSerializer.ReadAttribute(n, "type"), true);
                    }
                    catch { }
                    var lob = new ObjectModel.DatabaseObjects.LobPartition(DatabaseSerializer.ReadAttribute(n, "column"), type,0);
                    DatabaseSerializer.ReadElementChildrenList(n, lob, ReadLobPartition, state, filteringDataSource);
                    storage.LobPartitions.Add(lob);
                    break;
                // A varray element produces a LOB partition fixed to LobType.Varray. Its children
                // are read exactly like those of a lob element.
                case "varray":
                    var lob2 = new ObjectModel.DatabaseObjects.LobPartition(DatabaseSerializer.ReadAttribute(n, "column"), LobType.Varray, 0);
                    DatabaseSerializer.ReadElementChildrenList(n, lob2, ReadLobPartition, state, filteringDataSource);
                    storage.LobPartitions.Add(lob2);
                    break;
                default:
                    ReadStorage(n, storage);
                    break;
            }
        }

        /// <summary>
        /// Optional values are skipped when null. The buffer pool is always written, and logging is
        /// lowercased through DatabaseSerializer.ToStringLower so the reader's ValueAsBoolean
        /// accepts it.
        /// </summary>
        private static void WriteStorage(XmlWriter writer, IStorage storage)
        {
            WriteProperty(writer, "tablespace", storage.Tablespace);
            WriteProperty(writer, "initial", storage.InitialExtent);
            WriteProperty(writer, "next", storage.NextExtent);
            WriteProperty(writer, "pctincrease", storage.PctIncrease);
            WriteProperty(writer, "minextents", storage.MinExtents);
            WriteProperty(writer, "maxextents", storage.MaxExtents);
            WriteProperty(writer, "freelists", storage.FreeLists);
            WriteProperty(writer, "freelistgroups", storage.FreelistGroups);
            writer.WriteElementString("bufferpool", storage.BufferPool.ToString().ToLower());
            WriteProperty(writer, "logging", storage.Logging, DatabaseSerializer.ToStringLower);
        }

        /// <summary>
        /// The end of every fallback chain. With no default branch, any element name not listed
        /// here is silently ignored, which is what lets unused elements such as subpartitionCount
        /// pass through safely.
        /// </summary>
        private static void ReadStorage(XPathNavigator n, Storage storage)
        {
            switch (n.Name)
            {
                case "tablespace":
                    storage.Tablespace = n.Value;
                    break;
                case "initial":
                    // Decimal values use the current culture in both WriteProperty's ToString and
                    // Convert.ToDecimal, so a round trip relies on the same culture when writing
                    // and reading.
                    storage.InitialExtent = Convert.ToDecimal(n.Value);
                    break;
                case "next":
                    storage.NextExtent = Convert.ToDecimal(n.Value);
                    break;
                case "pctincrease":
                    storage.PctIncrease = Convert.ToByte(n.Value);
                    break;
                case "minextents":
                    storage.MinExtents = Convert.ToDecimal(n.Value);
                    break;
                case "maxextents":
                    storage.MaxExtents = Convert.ToDecimal(n.Value);
                    break;
                case "freelists":
                    storage.FreeLists = Convert.ToDecimal(n.Value);
                    break;
                case "freelistgroups":
                    storage.FreelistGroups = Convert.ToDecimal(n.Value);
                    break;
                case "bufferpool":
                    // The parse ignores case, matching the lowercased bufferpool value that
                    // WriteStorage writes.
                    storage.BufferPool = (BufferPool)Enum.Parse(typeof(BufferPool), n.Value, true);
                    break;
                case "logging":
                    storage.Logging = n.ValueAsBoolean;
                    break;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// A null string writes no element. An empty string still writes an empty element.
        /// </summary>
        private static void WriteProperty(XmlWriter writer, string elementname, String prop)
        {
            if (prop != null)
                XmlUtils.WriteElementString(writer, elementname, prop);
        }

        /// <summary>
        /// A null value writes no element, so when reading the matching property is simply not
        /// assigned.
        /// </summary>
        private static void WriteProperty<T>(XmlWriter writer, string elementname, T? prop) where T : struct 
        {
            if(prop != null)
                writer.WriteElementString(elementname, prop.Value.ToString());
        }

        /// <summary>
        /// Same as the overload above, but the caller chooses the text form, for example lowercase
        /// booleans through DatabaseSerializer.ToStringLower.
        /// </summary>
        private static void WriteProperty<T>(XmlWriter writer, string elementname, T? prop, Converter<T, string> toString) where T : struct
        {
            if(prop != null)
                writer.WriteElementString(elementname, toString(prop.Value));
        }

        /// <summary>
        /// A null value leaves the attribute out. On read, ReadAttribute then returns null, while
        /// GetAttribute returns an empty string.
        /// </summary>
        private static void WriteAttribute(XmlWriter writer, string name, string value)
        {
            if (value != null)
                writer.WriteAttributeString(name, value);
        }

        /// <summary>
        /// MoveToAttribute moves n onto the attribute only when it exists. MoveToParent returns it
        /// to the element, so later attribute reads and the following ReadElementChildrenList call
        /// start from the element again. On a miss the navigator has not moved, so null is returned
        /// directly.
        /// </summary>
        private static String ReadAttribute(XPathNavigator n, String name)
        {
            if (!n.MoveToAttribute(name, ""))
                return null;
            var val = n.Value;
            n.MoveToParent();
            return val;
        }
        #endregion
    }
}
