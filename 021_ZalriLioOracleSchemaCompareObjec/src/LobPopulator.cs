/*
 * Turns LOB rows read from a data reader into LobPartition and LobSubpartition entries on the
 * storage of tables already present in the model. The owner supplies three things: a lookup from
 * owner and table name to a table, a callback that fills storage attributes from the current row,
 * and the segment names that belong to VARRAY columns. PopulateLob handles table-level LOB rows,
 * and PopulateLobPartition handles partition-level (1) and subpartition-level (2) rows. Both drop
 * rows for tables the lookup does not know and rows for the main XMLTYPE column, and both classify
 * the column through GetLobType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class LobPopulator
    {
        /// <summary>
        /// Types listed in the LOB rows that are not LOBs themselves: the main XMLTYPE column of
        /// an XMLTYPE table. Rows for columns of these types are skipped by ColumnIsNonLobDataType.
        /// </summary>
        private static readonly HashSet<OracleType> m_NonLobDataTypes = new HashSet<OracleType>
        {
            OracleType.XmlType
        };

        private readonly IMessageLogger m_Logger = ZalriLio.Shared.Utils.Utils.Log;
        /// <summary>
        /// Returns null for tables that are not in the model; callers then skip or log the row
        /// instead of adding anything.
        /// </summary>
        private readonly Func<string, string, TableStoredObject> m_GetTableStoredObject;
        /// <summary>
        /// The flag is true only for an XMLTYPE LOB in the table-level path; partition rows always
        /// pass false.
        /// </summary>
        private readonly Action<Storage, IDataRecord, bool> m_PopulateStorage;
        /// <summary>
        /// Checked by segment name before any column type, so a listed segment is a VARRAY LOB
        /// whatever its column says.
        /// </summary>
        private readonly IEnumerable<string> m_VArrayLobSegments;

        public LobPopulator(Func<string, string, TableStoredObject> getTableStoredObject, Action<Storage, IDataRecord,
            bool> populateStorage, IEnumerable<string> vArrayLobSegments)
        {
            m_GetTableStoredObject = getTableStoredObject;
            m_PopulateStorage = populateStorage;
            m_VArrayLobSegments = vArrayLobSegments;
        }

        /// <summary>
        /// The type starts as Lob. A hidden XMLTYPE or OPAQUE column that is not itself XML is the
        /// storage of a visible XML column with the same ColumnID. That pair yields Xmltype and the
        /// visible column's name: the fully qualified name if it contains a dot, otherwise the
        /// plain name. A column missing from the table stays Lob.
        /// </summary>
        private LobType GetLobType(TableStoredObject t, string segmentName, string columnName, out string realColumnName)
        {
            var type = LobType.Lob;
            realColumnName = columnName;

            if (m_VArrayLobSegments.Contains(segmentName))
            {
                type = LobType.Varray;
            }
            else
            {
                IColumn column;
                if (t.Columns.TryGetValue(columnName, out column))
                {
                    if (column.Datatype.OracleType == OracleType.XmlType ||
                        column.Datatype.OracleType == OracleType.Opaque)
                        if (!column.Datatype.IsXML && column.Hidden)
                        {
                            var matchingXmlType = t.Columns.FirstOrDefault(x => x.ColumnID == column.ColumnID && x.Datatype.IsXML);
                            if (matchingXmlType != null)
                            {
                                type = LobType.Xmltype;
                                realColumnName = matchingXmlType.FullyQualifiedName.Contains(".")
                                ? matchingXmlType.FullyQualifiedName
                                : matchingXmlType.Name;
                            }
                            // Hidden non-XML columns of these types return here even without a
                            // matching XML column, so they stay Lob and never reach the IsOpaque
                            // check.
                            return type;
                        }

                    if (column.Datatype.IsOpaque)
                        type = LobType.Opaque;
                }
            }
            return type;
        }

        /// <summary>
        /// The column check runs only once the table is known, because it looks the column up on
        /// that table.
        /// </summary>
        internal void PopulateLob(IDataReader reader, IScriptExecutor executor)
        {
            var owner = (string) reader["OWNER"];
            var name = (string) reader["TABLE_NAME"];
            TableStoredObject tableStoredObject = m_GetTableStoredObject(owner, name);

            if (tableStoredObject != null)
            {
                var columnName = (string) reader["COLUMN_NAME"];
                if (ColumnIsNonLobDataType(tableStoredObject, columnName))
                    return;   // There are XMLTYPE tables that list the main column in the lobs list.
                PopulateLob(reader, tableStoredObject, owner, name, columnName);
            }
            else
            {
                m_Logger.Debug("Skipping lob for unknown {0}", StringUtils.BuildFullyQualifiedName(owner, name));
            }
        }

        /// <summary>
        /// Heap tables keep LOB entries on their own storage, and index-organized tables keep them
        /// on the index storage. Any other organization is logged and ignored.
        /// </summary>
        private void PopulateLob(IDataReader reader, TableStoredObject tableStoredObject, string schema, string name, string columnName)
        {
            SegmentStorage partitionedStorage;
            var index = false;

            switch (tableStoredObject.TableOrganization)
            {
                case TableOrganization.Heap:
                    partitionedStorage = (SegmentStorage) tableStoredObject.Storage;
                    break;
                case TableOrganization.Index:
                    index = true;
                    partitionedStorage = (SegmentStorage) ((IndexOrganizedStorage) tableStoredObject.Storage).IndexStorage;
                    break;
                default:
                    m_Logger.Debug("Unsupported lob table organisation {0} for {1}", tableStoredObject.TableOrganization, StringUtils.BuildFullyQualifiedName(schema, name));
                    return;
            }

            string realColumnName;
            LobType type = GetLobType(
                tableStoredObject, (string) reader["SEGMENT_NAME"], columnName, out realColumnName);

            // The XMLTYPE LOB is recorded under the visible XML column, not the hidden storage
            // column named in the row.
            if (type == LobType.Xmltype)
                columnName = realColumnName;

            // If several rows name the same column, only the first one adds an entry.
            if (partitionedStorage.LobPartitions.ToList().FindIndex(x => x.ColumnName == columnName) >= 0)
                return;

            var lobPartition = new LobPartition(columnName, type, PartitioningType.None)
            {
                SegmentName = (string) reader["SEGMENT_NAME"]
            };

            if (lobPartition.LobType == LobType.Xmltype)
            {
                // "BINARY" maps to BinaryXml and "CLOB" maps to Clob. Any other value, including a
                // database null (the as-cast gives null), leaves the storage type null.
                lobPartition.XmlTypeStorageType =
                    (reader["XML_STORAGE_TYPE"] as string) switch
                    {
                        "BINARY" => XmlTypeStorageTypeEnum.BinaryXml,
                        "CLOB" => XmlTypeStorageTypeEnum.Clob,
                        _ => (XmlTypeStorageTypeEnum?) null,
                    };
            }

            m_PopulateStorage(lobPartition, reader, type == LobType.Xmltype);

            if (index && partitionedStorage is PartitionedStorage &&
                lobPartition.LobType == LobType.Lob)
                // necessary due to the LOB storage clause being specified for Index-Organized tabales
                // (when its not present in the table script)
                lobPartition.Tablespace = null;

            // A LOB whose settings match the table's defaults is not stored, so only differing LOB
            // clauses reach the model.
            if (lobPartition.IsNonDefault(partitionedStorage))
                partitionedStorage.LobPartitions.Add(lobPartition);
        }

        /// <summary>
        /// True when the column's type is in m_NonLobDataTypes; currently that means XmlType.
        /// </summary>
        private static bool ColumnIsNonLobDataType(TableStoredObject t, string columnName)
        {
            t.Columns.TryGetValue(columnName, out var column);
            return m_NonLobDataTypes.Contains(column.Datatype.OracleType);
        }

        /// <summary>
        /// PARTITION_LEVEL chooses the path: 1 adds a LobPartition to a table partition, 2 adds a
        /// LobSubpartition to a heap table subpartition, and any other level adds nothing.
        /// Positions in the row are 1-based, so a PARTITION_POSITION of 3 addresses list index 2.
        /// </summary>
        internal void PopulateLobPartition(IDataReader reader, IScriptExecutor executor)
        {
            //this proc is also called for IOTs and while it is not exactly intuitive the LOB is stored under the partition itself.
            TableStoredObject tableStoredObject = m_GetTableStoredObject((string) reader["OWNER"],
                (string) reader["TABLE_NAME"]);

            if (tableStoredObject != null)
            {
                var columnName = (string) reader["COLUMN_NAME"];
                if (ColumnIsNonLobDataType(tableStoredObject, columnName))
                    return;   // There are XMLTYPE tables that list the main column in the lobs list.
                PartitionedStorage partitionedStorageCombiner = null; //if we find the actual partitioned table this will be set

                TableOrganization t = tableStoredObject.TableOrganization;
                switch (t)
                {
                    case TableOrganization.Heap:
                        partitionedStorageCombiner = (PartitionedStorage) tableStoredObject.Storage;
                        break;
                    case TableOrganization.Index:
                        partitionedStorageCombiner =
                            (PartitionedStorage) ((IndexOrganizedStorage) tableStoredObject.Storage).IndexStorage;
                        break;
                }

                // Reached when the organization is neither heap nor index.
                if (partitionedStorageCombiner == null)
                {
                    m_Logger.Error("Partition storage was null for {0}", tableStoredObject.FullyQualifiedName);
                    return;
                }

                switch (Convert.ToByte(reader["PARTITION_LEVEL"]))
                {
                    case 1:
                        string realColumnName;
                        LobType tp = GetLobType(tableStoredObject, (string)reader["LOB_NAME"], columnName, out realColumnName);
                        LobPartition lobPartition = new LobPartition(columnName, tp, partitionedStorageCombiner.PartitioningType);

                        m_PopulateStorage(lobPartition, reader, false);

                        // With reference partitioning, the LOB is built and filled but never
                        // attached to a partition.
                        if (partitionedStorageCombiner.PartitioningType == PartitioningType.Reference)
                            // Not supported yet. The user will have to do it by hand.
                            break;

                        var tableStoredObjectPartitions = partitionedStorageCombiner.GetPartitions();
                        var pname = (string) reader["PARTITION_NAME"];
                        var p = Convert.ToInt32(reader["PARTITION_POSITION"]) - 1;
                        // For example, position 5 against four partitions gives index 4, which
                        // fails the check. The row is then ignored if the partition has a
                        // system-generated name; otherwise it is logged as an error.
                        if (p < tableStoredObjectPartitions.Count)
                        {
                            (tableStoredObjectPartitions[p] as Partition).LobPartitions.Add(lobPartition);
                            return;
                        }

                        if (Partition.IsSystemName(pname))
                            break;

                        m_Logger.Error("Unable to identify partition " + pname);
                        break;
                    case 2:
                        // It's a subpartition lob.
                        string t2;
                        LobType t2p = GetLobType(tableStoredObject, (string) reader["LOB_NAME"], columnName, out t2);
                        var lobSubpartition = new LobSubpartition(columnName, t2p)
                        {
                            SecureFile = reader["SECUREFILE"].Equals("YES"),
                            Tablespace = (string) reader["TABLESPACE_NAME"]
                        };

                        // Subpartition LOBs are attached only when the storage is a partitioned
                        // heap table.
                        PartitionedHeapTableStorage heapTableStorage = partitionedStorageCombiner as PartitionedHeapTableStorage;
                        if (heapTableStorage != null)
                        {
                            var partitionedHeapTablePartition = heapTableStorage.Partitions[Convert.ToInt32(reader["PARTITION_POSITION"]) - 1];
                            HeapTableSubpartition subpartition = null;
                            var p2 = Convert.ToInt32(reader["SUBPARTITION_POSITION"]);
                            // For example, SUBPARTITION_POSITION 2 needs at least two
                            // subpartitions and takes index 1. Zero, or a position beyond the
                            // count, adds nothing.
                            if (p2 > 0 && partitionedHeapTablePartition.Subpartitions.Count >= p2)
                                subpartition = partitionedHeapTablePartition.Subpartitions[p2 - 1] as HeapTableSubpartition;
                            if (subpartition != null)
                            {
                                subpartition.LobSubpartitions.Add(lobSubpartition);
                            }
                        }
                        break;
                }
            }
        }
    }
}
