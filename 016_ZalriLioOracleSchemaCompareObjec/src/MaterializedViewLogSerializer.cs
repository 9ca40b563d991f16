/*
 * Writes a materialized view log belonging to a live database to XML and rebuilds it. The writer
 * emits a header carrying the object id issued by SerializerState, then one element per property,
 * the nested columns collection, and a storage element delegated to the storage serializer. The
 * reader parses the header and returns null when the filtering data source says to skip the
 * object. Otherwise it constructs the log, registers its id and passes each child element to
 * ProcessMaterializedViewLogElement. Both directions call ObjectProcessed once per object that is
 * written or built.
 */
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof (IMaterializedViewLog))]
    [Deserializer(typeof (IMaterializedViewLog), typeof (ILiveDatabase))]
    internal sealed class MaterializedViewLogSerializer : ISerializer<IMaterializedViewLog>,
                                                          IDeserializer<IMaterializedViewLog, ILiveDatabase>
    {
        public void WriteObject(XmlWriter writer, IMaterializedViewLog materializedViewLog, SerializerState state)
        {
            // The id comes from state.GetObjectID, and the reader ties it to the rebuilt object
            // with AddObjectID.
            DatabaseSerializer.WriteHeaderAttributes(writer, materializedViewLog, 1u,
                                                     state.GetObjectID(materializedViewLog));
            XmlUtils.WriteString(writer, "comment", materializedViewLog.Comment);
            writer.WriteElementString("includeNewValues", materializedViewLog.IncludeNewValues.ToString().ToLower());
            writer.WriteElementString("primaryKey", materializedViewLog.PrimaryKey.ToString().ToLower());
            // This objectId element holds the log's ObjectID flag and is separate from the object
            // id in the header.
            writer.WriteElementString("objectId", materializedViewLog.ObjectID.ToString().ToLower());
            writer.WriteElementString("rowId", materializedViewLog.RowID.ToString().ToLower());
            writer.WriteElementString("sequence", materializedViewLog.Sequence.ToString().ToLower());
            writer.WriteElementString("commitScn", materializedViewLog.CommitScn.ToString().ToLower());
            // The enum name is written lowercased. The reader passes that text to
            // EnumUtils.ParseOrDefault together with default(RefreshMode) and true.
            writer.WriteElementString("refreshMode", materializedViewLog.RefreshMode.ToString().ToLower());

            // These string values are written as they are, unlike the flags and enums around them,
            // which go through ToString().ToLower().
            writer.WriteElementString("refreshModeStagingLog", materializedViewLog.RefreshModeStagingLog);
            writer.WriteElementString("purgeAsync", materializedViewLog.PurgeAsync.ToString().ToLower());
            writer.WriteElementString("purgeDeferred", materializedViewLog.PurgeDeferred.ToString().ToLower());
            writer.WriteElementString("purgeStart", materializedViewLog.PurgeStart);
            writer.WriteElementString("purgeInterval", materializedViewLog.PurgeInterval);

            writer.WriteElementString("parallelDegree", materializedViewLog.ParallelDegree.ToString().ToLower());
            writer.WriteElementString("parallelInstances",
                                      materializedViewLog.ParallelInstances.ToString().ToLower());

            writer.WriteStartElement("columns");
            DatabaseSerializer.Write(writer, materializedViewLog.Columns, state);
            writer.WriteEndElement();

            writer.WriteStartElement("storage");
            // Storage is written inside its own element by the serializer SerializerFactory
            // returns for IDatabaseObjectStorage. The reader uses the matching deserializer with
            // this log as the parent.
            SerializerFactory.GetSerializer<IDatabaseObjectStorage>().WriteObject(writer,
                                                                                  materializedViewLog.Storage,
                                                                                  state);
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        public IMaterializedViewLog ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state,
                                               IFilteringDataSource filteringDataSource)
        {
            uint objectId;
            int version;
            string ownerType;
            string connectedTo;

            // The header is read through a fresh navigator from CreateNavigator, so reading the
            // attributes does not move n before its children are walked.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out ownerType, out connectedTo, out version,
                                                    out objectId);

            // The skip check uses the element name and the connected-to name from the header. A
            // skipped log returns null before any id is registered or ObjectProcessed is called.
            if (filteringDataSource != null && filteringDataSource.IsSkipped(n.Name, connectedTo))
            {
                return null;
            }

            var materializedViewLog = new MaterializedViewLog(ownerType, connectedTo, parent);
            // The id is registered before the children are read, so the mapping exists for the
            // whole nested read.
            state.AddObjectID(objectId, materializedViewLog);
            DatabaseSerializer.ReadElementChildrenList(n, materializedViewLog, ProcessMaterializedViewLogElement,
                                                       state, filteringDataSource);

            state.ObjectProcessed();
            return materializedViewLog;
        }

        private static void ProcessMaterializedViewLogElement(XPathNavigator n, MaterializedViewLog v,
                                                              DeserializerState state,
                                                              IFilteringDataSource filteringDataSource)
        {
            // There is no default branch, so unknown element names are ignored rather than
            // rejected.
            switch (n.Name)
            {
                case "comment":
                    v.Comment = XmlUtils.ReadString(n);
                    break;

                case "includeNewValues":
                    v.IncludeNewValues = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "primaryKey":
                    v.PrimaryKey = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "objectId":
                    // Like the other option flags here, it is read back as a nullable boolean
                    // through XmlUtils.ValueAsNullableBoolean.
                    v.ObjectID = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "rowId":
                    v.RowID = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "sequence":
                    v.Sequence = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "commitScn":
                    v.CommitScn = XmlUtils.ValueAsNullableBoolean(n);
                    break;

                case "columns":
                    DatabaseSerializer.ReadCollection(n, v, v.Columns, state, filteringDataSource);
                    break;

                case "storage":
                    v.Storage = SerializerFactory.GetDeserializer<IDatabaseObjectStorage, ITableStoredObject>().
                        ReadObject(n, v, state, filteringDataSource);
                    break;

                case "refreshMode":
                    v.RefreshMode = EnumUtils.ParseOrDefault(XmlUtils.ReadString(n), default(RefreshMode), true);
                    break;

                case "refreshModeStagingLog":
                    v.RefreshModeStagingLog = XmlUtils.ReadString(n);
                    break;

                case "purgeAsync":
                    // purgeAsync and purgeDeferred use the plain ValueAsBoolean, so their
                    // lowercased "true" or "false" text must be present and valid.
                    v.PurgeAsync = n.ValueAsBoolean;
                    break;

                case "purgeDeferred":
                    v.PurgeDeferred = n.ValueAsBoolean;
                    break;

                case "purgeStart":
                    v.PurgeStart = XmlUtils.ReadString(n);
                    break;

                case "purgeInterval":
                    v.PurgeInterval = XmlUtils.ReadString(n);
                    break;

                case "parallelDegree":
                    v.ParallelDegree = XmlUtils.ParseToNullableShort(n);
                    break;

                case "parallelInstances":
                    v.ParallelInstances = XmlUtils.ParseToNullableShort(n);
                    break;
            }
        }
    }
}
