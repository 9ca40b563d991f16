/*
 * Presents the partitioned storage of an IOT as script info without a base class. Most segment
 * attributes are fixed at null, no tablespace is reported, and subpartitioning is None with no
 * subpartition fields. Only the partitioning type and fields, partitions, compression, LOB
 * partitions and interval expression come from the model. Partitions picks the hash or non-hash
 * IOT partition wrapper and passes the storage-level compression to each non-hash one.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal sealed class CreateIOTPartitionedStorage : IPartitionedStorageScriptInfo
    {
        private readonly DatabaseVersion m_Version;
        private readonly IPartitionedIndexStorage m_Storage;

        public CreateIOTPartitionedStorage(IPartitionedIndexStorage storage, DatabaseVersion targetVersion)
        {
            m_Storage = storage;
            m_Version = targetVersion;
        }

        public DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public PartitioningType PartitioningType
        {
            get { return m_Storage.PartitioningType; }
        }

        /// <summary>
        /// Fixed at None because IOT partitions here never have subpartitions, matching the empty
        /// SubpartitionFields.
        /// </summary>
        public PartitioningType SubpartitioningType
        {
            get { return PartitioningType.None; }
        }

        public IEnumerable<string> PartitionFields
        {
            get { return m_Storage.PartitionFields; }
        }

        public IEnumerable<string> SubpartitionFields
        {
            get { yield break; }
        }

        public IEnumerable<IPartitionScriptInfo> Partitions
        {
            get
            {
                // Hash partitions are wrapped with only the partition and version; other types
                // also get the storage-level CompressionLevel.
                if (m_Storage.PartitioningType == PartitioningType.Hash)
                {
                    foreach (IIOTPartition partition in m_Storage.Partitions)
                    {
                        yield return new CreateIOTHashPartition(partition, m_Version);
                    }
                }
                else
                {
                    foreach (IIOTPartition partition in m_Storage.Partitions)
                    {
                        // The cast reads CompressionLevel through IPartitionedStorage; it throws
                        // InvalidCastException if the storage object does not implement that
                        // interface.
                        yield return new CreateIOTPartition(((IPartitionedStorage)m_Storage).CompressionLevel, partition, m_Version);
                    }
                }
            }
        }

        public CompressionLevel CompressionLevel
        {
            get { return ((IPartitionedStorage)m_Storage).CompressionLevel; }
        }

        public IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            // Deferred: each LOB partition is wrapped with the storage's tablespace as its parent
            // and two flags set to true, and each enumeration creates new wrappers.
            get { return m_Storage.LobPartitions.Select(l => new CreateLobPartition(l, TargetVersion, true, m_Storage.Tablespace, true)); }
        }

        public string Tablespace
        {
            // The storage itself reports no tablespace, and IncludeTablespace is false to match.
            get { return null; }
        }

        public bool IncludeTablespace
        {
            get { return false; }
        }

        /// <summary>
        /// This and the following extent, freelist, pool, logging and block settings are always
        /// null, so the storage level reports none of them.
        /// </summary>
        public decimal? InitialExtent
        {
            get { return null; }
        }

        public decimal? NextExtent
        {
            get { return null; }
        }

        public byte? PctIncrease
        {
            get { return null; }
        }

        public decimal? MinExtents
        {
            get { return null; }
        }

        public decimal? MaxExtents
        {
            get { return null; }
        }

        public decimal? FreeLists
        {
            get { return null; }
        }

        public decimal? FreelistGroups
        {
            get { return null; }
        }

        public BufferPool? BufferPool
        {
            get { return null; }
        }

        public bool? Logging
        {
            get { return null; }
        }

        public PartitionIndexing PartitionIndexing
        {
            // Fixed at None, the same as the IOT partition wrappers report.
            get { return PartitionIndexing.None; }
        }

        public byte? PctFree
        {
            get { return null; }
        }

        public byte? PctUsed
        {
            get { return null; }
        }

        public byte? IniTrans
        {
            get { return null; }
        }

        public string RangeIntervalExpression
        {
            get { return m_Storage.RangeIntervalExpression; }
        }
    }
}
