/*
 * Serializes a materialized view of a live database to XML and reads it back. WriteObject writes a
 * header with the state-issued object id, then the view's scalar properties. Some of these are
 * written only when non-null, and the in-memory group only when InMemory is set. It then writes
 * nested elements for columns, storage, any indexes recorded in SerializerState, and three
 * constraint collections. ReadObject reads the header, creates the view, clears its parallel
 * settings and registers its id. It then hands each child element to
 * ProcessMaterializedViewElement, which sets a property or fills a collection; properties whose
 * elements are absent keep their prior values, and unknown element names are ignored.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof (IMaterializedView))]
    [Deserializer(typeof (IMaterializedView), typeof (ILiveDatabase))]
    internal sealed class MaterializedViewSerializer : ISerializer<IMaterializedView>,
                                                       IDeserializer<IMaterializedView, ILiveDatabase>
    {
        public void WriteObject(XmlWriter writer, IMaterializedView obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u,
                                                     state.GetObjectID(obj));
            XmlUtils.WriteString(writer, "comment", obj.Comment);
            XmlUtils.WriteString(writer, "query", obj.Query);
            // Master owner and name are written lowercased and read back unchanged, so a
            // MasterOwner of "SCOTT" comes back as "scott". When the value is null the element is
            // omitted and the reader leaves the property as constructed.
            if (obj.MasterOwner != null)
            {
                writer.WriteElementString("masterOwner", obj.MasterOwner.ToLower());
            }
            if (obj.MasterName != null)
            {
                writer.WriteElementString("masterName", obj.MasterName.ToLower());
            }
            // Flags are lowercased for ValueAsBoolean on read, which accepts "true" but not
            // "True". Enum names such as buildMode keep their ToString case, because the reader
            // parses them ignoring case.
            writer.WriteElementString("defaultIndex", obj.DefaultIndex.ToString().ToLower());
            writer.WriteElementString("buildMode", obj.BuildMode.ToString());
            // Compression and CompressFor are written with plain ToString, so their text is "True"
            // or "False". This matches the case-sensitive Equals("True") check in the reader, and
            // lowercasing here would make every value read back as false.
            writer.WriteElementString("compression", obj.Compression.ToString());
            writer.WriteElementString("compressfor", obj.CompressFor.ToString());
            writer.WriteElementString("segmentDeferred", obj.IsSegmentDeferred.ToString().ToLower());

            // The in-memory group is written only when InMemory is true. A view with InMemory
            // false produces none of these five elements, and the reader leaves those properties
            // as constructed.
            if (obj.InMemory)
            {
                writer.WriteElementString("inMemory", obj.InMemory.ToString().ToLower());
                writer.WriteElementString("inMemoryDistribute", obj.InMemoryDistribute.ToString().ToLower());
                writer.WriteElementString("inMemoryDuplicate", obj.InMemoryDuplicate.ToString().ToLower());
                writer.WriteElementString("inMemoryMemCompress", obj.InMemoryMemCompress.ToString().ToLower());
                writer.WriteElementString("inMemoryPriority", obj.InMemoryPriority.ToString().ToLower());
            }

            // iot, evaluationEdition, unusableBefore and unusableBeginning are optional: a null
            // value is left out rather than written.
            if (obj.Iot != null)
            {
                writer.WriteElementString("iot", obj.Iot);
            }
            XmlUtils.WriteString(writer, "next", obj.Next);
            writer.WriteElementString("refreshKey", obj.RefreshKey.ToString());
            writer.WriteElementString("notPrimary", obj.NotPrimary.ToString().ToLower());
            writer.WriteElementString("refreshMode", obj.RefreshMode.ToString());
            writer.WriteElementString("refreshMethod", obj.RefreshMethod.ToString());
            writer.WriteElementString("rewriteEnabled", obj.RewriteEnabled.ToString().ToLower());
            XmlUtils.WriteString(writer, "startWith", obj.StartWith);
            writer.WriteElementString("trustedConstraints", obj.TrustedConstraints.ToString().ToLower());
            writer.WriteElementString("updatable", obj.Updatable.ToString().ToLower());
            writer.WriteElementString("withReducedPrecisions", obj.WithReducedPrecisions.ToString().ToLower());
            if (obj.EvaluationEdition != null)
            {
                writer.WriteElementString("evaluationEdition", obj.EvaluationEdition);
            }
            if (obj.UnusableBefore != null)
            {
                writer.WriteElementString("unusableBefore", obj.UnusableBefore);
            }
            if (obj.UnusableBeginningWith != null)
            {
                // The element is named unusableBeginning while the property is
                // UnusableBeginningWith. The reader maps the shorter name back to that property.
                writer.WriteElementString("unusableBeginning", obj.UnusableBeginningWith);
            }

            writer.WriteElementString("parallelDegree", obj.ParallelDegree.ToString().ToLower());
            writer.WriteElementString("parallelInstances",
                                      obj.ParallelInstances.ToString().ToLower());

            writer.WriteElementString("cache", obj.Cache.ToString().ToLower());

            writer.WriteStartElement("columns");
            DatabaseSerializer.Write(writer, obj.Columns, state);
            writer.WriteEndElement();

            writer.WriteStartElement("storage");
            SerializerFactory.GetSerializer<IDatabaseObjectStorage>().WriteObject(writer, obj.Storage, state);
            writer.WriteEndElement();

            // Write out an indexes node if and only if indexes are recorded for that object
            List<IIndex> indexes;
            // Indexes come from the state's per-object map rather than from the view. A view with
            // no entry gets no indexes element, and the reader then adds nothing.
            if (state.Indexes.TryGetValue(obj, out indexes))
            {
                writer.WriteStartElement("indexes");
                DatabaseSerializer.Write(writer, indexes, state);
                writer.WriteEndElement();
            }

            // The enclosing elements for the three constraint collections are written
            // unconditionally, and DatabaseSerializer.Write supplies their contents.
            writer.WriteStartElement("indexConstraints");
            DatabaseSerializer.Write(writer, obj.IndexConstraints, state);
            writer.WriteEndElement();

            writer.WriteStartElement("foreignKeyConstraints");
            DatabaseSerializer.Write(writer, obj.ForeignKeyConstraints, state);
            writer.WriteEndElement();

            writer.WriteStartElement("checkConstraints");
            DatabaseSerializer.Write(writer, obj.CheckConstraints, state);
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        public IMaterializedView ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state,
                                            IFilteringDataSource filteringDataSource)
        {
            uint objectId;
            int version;
            string ownerType;
            string connectedTo;

            // A separate navigator from CreateNavigator reads the header, leaving n positioned on
            // the view element for the child walk.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out ownerType, out connectedTo, out version,
                                                    out objectId);
            var materializedView = new MaterializedView(ownerType, connectedTo, parent);
            // Both parallel settings are reset to null first, so if the XML lacks parallelDegree
            // or parallelInstances they end up null instead of whatever the constructor assigned.
            materializedView.ParallelDegree = null;
            materializedView.ParallelInstances = null;
            // Registering the id before the children are read keeps the id-to-object mapping
            // available during the whole nested read.
            state.AddObjectID(objectId, materializedView);
            DatabaseSerializer.ReadElementChildrenList(n, materializedView,
                                                       ProcessMaterializedViewElement, state, filteringDataSource);
            state.ObjectProcessed();
            return materializedView;
        }

        private static void ProcessMaterializedViewElement(XPathNavigator n, MaterializedView v,
                                                           DeserializerState state,
                                                           IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "query":
                    v.Query = XmlUtils.ReadString(n);
                    break;

                case "comment":
                    v.Comment = XmlUtils.ReadString(n);
                    break;

                case "defaultIndex":
                    v.DefaultIndex = n.ValueAsBoolean;
                    break;

                case "buildMode":
                    v.BuildMode =
                        (MaterializedViewBuildMode) System.Enum.Parse(typeof (MaterializedViewBuildMode), n.Value,
                                                                      true);
                    break;

                case "compression":
                    // This is a case-sensitive comparison: only the exact text "True" yields true,
                    // which matches the writer's unlowered bool.ToString output.
                    v.Compression = XmlUtils.ReadString(n).Equals("True");
                    break;

                case "compressfor":
                    v.CompressFor = XmlUtils.ReadString(n).Equals("True");
                    break;

                case "segmentDeferred":
                    v.IsSegmentDeferred = n.ValueAsBoolean;
                    break;

                case "inMemory":
                    v.InMemory = n.ValueAsBoolean;
                    break;

                case "inMemoryDistribute":
                    // Each in-memory value is parsed by its type's own Parse method from the text
                    // the writer produced with ToString().ToLower().
                    v.InMemoryDistribute = InMemoryDistribute.Parse(n.Value);
                    break;

                case "inMemoryDuplicate":
                    v.InMemoryDuplicate = InMemoryDuplicate.Parse(n.Value);
                    break;

                case "inMemoryMemCompress":
                    v.InMemoryMemCompress = InMemoryMemCompress.Parse(n.Value);
                    break;

                case "inMemoryPriority":
                    v.InMemoryPriority = InMemoryPriority.Parse(n.Value);
                    break;

                case "iot":
                    v.Iot = XmlUtils.ReadString(n);
                    break;

                case "next":
                    v.Next = XmlUtils.ReadString(n);
                    break;

                case "refreshKey":
                    // Enum.Parse with ignoreCase true accepts the ToString names the writer emits.
                    // An unrecognized name throws and ends the read.
                    v.RefreshKey =
                        (MaterializedViewRefreshKey) System.Enum.Parse(typeof (MaterializedViewRefreshKey),
                                                                       n.Value, true);
                    break;

                case "notPrimary":
                    v.NotPrimary = n.ValueAsBoolean;
                    break;

                case "refreshMode":
                    v.RefreshMode =
                        (MaterializedViewRefreshMode) System.Enum.Parse(typeof (MaterializedViewRefreshMode), n.Value,
                                                                        true);
                    break;

                case "refreshMethod":
                    v.RefreshMethod =
                        (MaterializedViewRefreshMethod) System.Enum.Parse(typeof (MaterializedViewRefreshMethod),
                                                                          n.Value, true);
                    break;

                case "rewriteEnabled":
                    v.RewriteEnabled = n.ValueAsBoolean;
                    break;

                case "startWith":
                    v.StartWith = XmlUtils.ReadString(n);
                    break;

                case "trustedConstraints":
                    v.TrustedConstraints = n.ValueAsBoolean;
                    break;

                case "updatable":
                    v.Updatable = n.ValueAsBoolean;
                    break;

                case "withReducedPrecisions":
                    v.WithReducedPrecisions = n.ValueAsBoolean;
                    break;

                case "parallelDegree":
                    v.ParallelDegree = XmlUtils.ParseToNullableShort(n);
                    break;

                case "parallelInstances":
                    v.ParallelInstances = XmlUtils.ParseToNullableShort(n);
                    break;

                case "cache":
                    v.Cache = n.ValueAsBoolean;
                    break;

                case "evaluationEdition":
                    v.EvaluationEdition = XmlUtils.ReadString(n);
                    break;

                case "columns":
                    DatabaseSerializer.ReadCollection(n, v, v.Columns, state, filteringDataSource);
                    break;

                case "indexes":
                    // Indexes are added to the database-wide Indexes collection, reached by
                    // casting v.Database to ISchemaCompareDatabase, not to a collection on the
                    // view. The cast throws InvalidCastException if the database is of another
                    // type.
                    DatabaseSerializer.ReadCollection(n, v, ((ISchemaCompareDatabase) v.Database).Indexes, state,
                                                      filteringDataSource);
                    break;

                case "storage":
                    // Storage is rebuilt by the registered storage deserializer with this view as
                    // its ITableStoredObject parent.
                    v.Storage = SerializerFactory.GetDeserializer<IDatabaseObjectStorage, ITableStoredObject>().
                        ReadObject(n, v, state, filteringDataSource);
                    break;

                case "unusableBefore":
                    v.UnusableBefore = XmlUtils.ReadString(n);
                    break;

                case "unusableBeginning":
                    v.UnusableBeginningWith = XmlUtils.ReadString(n);
                    break;

                case "indexConstraints":
                    DatabaseSerializer.ReadCollection(n, v, v.IndexConstraints, state, filteringDataSource);
                    break;

                case "foreignKeyConstraints":
                    DatabaseSerializer.ReadCollection(n, v, v.ForeignKeyConstraints, state, filteringDataSource);
                    break;

                case "checkConstraints":
                    DatabaseSerializer.ReadCollection(n, v, v.CheckConstraints, state, filteringDataSource);
                    break;
                case "masterOwner":
                    v.MasterOwner = XmlUtils.ReadString(n);
                    break;
                case "masterName":
                    v.MasterName = XmlUtils.ReadString(n);
                    break;
            }
        }
    }
}
