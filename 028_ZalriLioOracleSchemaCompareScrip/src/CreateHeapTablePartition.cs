/*
 * Wraps partition model objects as script-info views for a target database version, so script
 * generation reads partition settings through one set of interfaces. CreatePartition hands the
 * partition to the segment-storage base and forwards name, value and in-memory options. Its three
 * subclasses supply subpartitions, indexing and compression for heap tables, IOT partitions and
 * indexes. CreateHashPartition is a separate root for hash partitions: it reports no Value and no
 * subpartitions, always includes its tablespace, and wraps each LOB partition so that the LOB's
 * tablespace is reported only when it differs from the partition's. Subpartition and LOB sequences
 * are deferred, so every enumeration builds fresh wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Keeps its own reference to the partition to forward the name, value and in-memory options,
    /// while each subclass decides subpartitions, indexing and compression from its own partition
    /// type.
    /// </summary>
    internal abstract class CreatePartition : CreateSegmentStorage, IPartitionScriptInfo
    {
        private readonly IPartition m_Partition;

        protected CreatePartition(IPartition partition, DatabaseVersion targetVersion)
            : base(partition, targetVersion, false)
        {
            m_Partition = partition;
        }

        public string Name
        {
            get { return m_Partition.Name; }
        }

        public bool SystemName
        {
            get { return m_Partition.SystemName; }
        }

        public string Value
        {
            get { return m_Partition.Value; }
        }

        /// <summary>
        /// Abstract so each subclass answers from the concrete partition interface it was built
        /// with.
        /// </summary>
        public abstract IEnumerable<ISubpartitionScriptInfo> Subpartitions { get; }
        public abstract PartitionIndexing PartitionIndexing { get; }
        public abstract CompressionLevel CompressionLevel { get; }
        public bool InMemory
        {
            get { return m_Partition.InMemory; }
        }

        public InMemoryMemCompress InMemoryMemCompress
        {
            get { return m_Partition.InMemoryMemCompress; }
        }

        public InMemoryPriority InMemoryPriority
        {
            get { return m_Partition.InMemoryPriority; }
        }

        public InMemoryDistribute InMemoryDistribute
        {
            get { return m_Partition.InMemoryDistribute; }
        }

        public InMemoryDuplicate InMemoryDuplicate
        {
            get { return m_Partition.InMemoryDuplicate; }
        }
    }

    internal sealed class CreateHeapTablePartition : CreatePartition, IHeapTablePartitionScriptInfo
    {
        private readonly IHeapTablePartition m_Partition;

        public CreateHeapTablePartition(IHeapTablePartition partition, DatabaseVersion targetVersion)
            : base(partition, targetVersion)
        {
            m_Partition = partition;
        }

        public override IEnumerable<ISubpartitionScriptInfo> Subpartitions
        {
            // Select is deferred: each enumeration creates new subpartition wrappers, all bound to
            // this wrapper's TargetVersion.
            get { return m_Partition.Subpartitions.Select(p => new CreateHeapTableSubpartition(p, TargetVersion)); }
        }

        public override PartitionIndexing PartitionIndexing
        {
            get { return m_Partition.PartitionIndexing; }
        }

        public override CompressionLevel CompressionLevel
        {
            get { return m_Partition.CompressionLevel; }
        }
    }

    internal sealed class CreateIOTPartition : CreatePartition, IIOTPartitionScriptInfo
    {
        private readonly CompressionLevel m_ParentCompressionLevel;
        private readonly IIOTPartition m_Partition;

        public CreateIOTPartition(CompressionLevel compressionLevel, IIOTPartition partition, DatabaseVersion targetVersion) : base(partition, targetVersion)
        {
            m_ParentCompressionLevel = compressionLevel;
            m_Partition = partition;
        }

        public ISegmentStorageScriptInfo OverflowStorage
        {
            // Yields a wrapper only when the partition has overflow storage and null otherwise, so
            // callers must check for null; each read creates a new wrapper.
            get { return m_Partition.OverflowStorage == null ? null : new CreateSegmentStorage(m_Partition.OverflowStorage, TargetVersion, false); }
        }

        public override IEnumerable<ISubpartitionScriptInfo> Subpartitions
        {
            // IOT partitions give an empty sequence rather than null, so callers can enumerate
            // without a check.
            get { yield break; }
        }

        public override PartitionIndexing PartitionIndexing
        {
            get { return PartitionIndexing.None; }
        }

        public override CompressionLevel CompressionLevel
        {
            get { return m_Partition.CompressionLevel; }
        }

        public byte? CompressionPrefix
        {
            // Always null for IOT partitions, whatever the model holds.
            get { return null; }
        }

        public bool Unusable
        {
            get { return m_Partition.Unusable; }
        }
    }

    internal sealed class CreateIndexPartition : CreatePartition, IIndexPartitionScriptInfo
    {
        private readonly IIndexPartition m_Partition;
        /// <summary>
        /// Not used by this wrapper directly; it is handed to every subpartition wrapper built in
        /// Subpartitions.
        /// </summary>
        private readonly bool m_IsGlobal;

        public CreateIndexPartition(IIndexPartition partition, DatabaseVersion targetVersion, bool isGlobal) : base(partition, targetVersion)
        {
            m_Partition = partition;
            m_IsGlobal = isGlobal;
        }

        public override IEnumerable<ISubpartitionScriptInfo> Subpartitions
        {
            get { return m_Partition.Subpartitions.Select(p => new CreateIndexSubpartition(p, TargetVersion, m_IsGlobal)); }
        }

        public override PartitionIndexing PartitionIndexing
        {
            get { return PartitionIndexing.None; }
        }

        public override CompressionLevel CompressionLevel
        {
            get { return m_Partition.CompressionLevel; }
        }

        public bool Unusable
        {
            get { return m_Partition.Unusable; }
        }
    }

    /// <summary>
    /// Holds its partition and version itself and overrides TargetVersion, instead of passing them
    /// to a segment-storage base as CreatePartition does.
    /// </summary>
    internal abstract class CreateHashPartition : UnusedSegmentStorage, IPartitionScriptInfo
    {
        /// <summary>
        /// LOB view for hash partitions that reports only type, column, SecureFile and tablespace;
        /// every other LOB setting is null.
        /// </summary>
        private sealed class CreateHashLobPartitionStorage : UnusedStorage, ILobPartitionScriptInfo
        {
            private readonly DatabaseVersion m_Version;
            private readonly string m_ParentTablespace;
            private readonly ILobPartition m_Storage;

            public CreateHashLobPartitionStorage(ILobPartition storage, DatabaseVersion targetVersion, string parentTablespace)
            {
                m_Version = targetVersion;
                m_ParentTablespace = parentTablespace;
                m_Storage = storage;
            }

            public override DatabaseVersion TargetVersion
            {
                get { return m_Version; }
            }

            public LobType LobType
            {
                get { return m_Storage.LobType; }
            }

            public string ColumnName
            {
                get { return m_Storage.ColumnName; }
            }

            public bool IsSecureFile
            {
                get { return m_Storage.SecureFile; }
            }

            /// <summary>
            /// Reads the same bool as IsSecureFile, so this nullable view is never null.
            /// </summary>
            public bool? SecureFile
            {
                get { return m_Storage.SecureFile; }
            }

            public override string Tablespace
            {
                get { return m_Storage.Tablespace; }
            }

            public override bool IncludeTablespace
            {
                get
                {
                    // ExternalTable and DataStore LOBs never report a tablespace. Other LOBs
                    // report one only when it differs from the parent partition's: parent USERS
                    // with LOB USERS gives false, and parent USERS with LOB LOBDATA gives true.
                    // Two null tablespaces compare equal and give false.
                    var lobType = m_Storage.LobType;
                    if (lobType == LobType.ExternalTable || lobType == LobType.DataStore)
                    {
                        return false;
                    }
                    return Tablespace != m_ParentTablespace;
                }
            }

            public bool? InRowStorage
            {
                get { return null; }
            }

            public int? Chunk
            {
                get { return null; }
            }

            public byte? PctVersion
            {
                get { return null; }
            }

            public decimal? Freepools
            {
                get { return null; }
            }

            public LobCache? Cache
            {
                get { return null; }
            }

            public LobCompression? Compression
            {
                get { return null; }
            }

            public bool? Deduplicate
            {
                get { return null; }
            }

            public string SegmentName { get; }
        }

        private readonly IPartition m_Partition;
        private readonly DatabaseVersion m_Version;

        protected CreateHashPartition(IPartition partition, DatabaseVersion targetVersion)
        {
            m_Partition = partition;
            m_Version = targetVersion;
        }

        public sealed override DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public string Name
        {
            get { return m_Partition.Name; }
        }

        public bool SystemName
        {
            get { return m_Partition.SystemName; }
        }

        public string Value
        {
            // Hash partitions carry no boundary value here, so Value is always null.
            get { return null; }
        }

        public override string Tablespace
        {
            get { return m_Partition.Tablespace; }
        }

        public override bool IncludeTablespace
        {
            // Always true, unlike the LOB wrapper, which compares against the parent tablespace.
            get { return true; }
        }

        public sealed override IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            // Each LOB wrapper receives this partition's Tablespace as its parent, which drives
            // its IncludeTablespace check.
            get { return m_Partition.LobPartitions.Select(p => new CreateHashLobPartitionStorage(p, TargetVersion, Tablespace)); }
        }

        public IEnumerable<ISubpartitionScriptInfo> Subpartitions
        {
            get { yield break; }
        }

        public PartitionIndexing PartitionIndexing
        {
            get { return m_Partition.PartitionIndexing; }
        }

        public CompressionLevel CompressionLevel
        {
            // Null when the partition does not implement ICompression.
            get { return (m_Partition as ICompression)?.CompressionLevel; }
        }

        public bool InMemory
        {
            get { return m_Partition.InMemory; }
        }

        public InMemoryMemCompress InMemoryMemCompress
        {
            get { return m_Partition.InMemoryMemCompress; }
        }

        public InMemoryPriority InMemoryPriority
        {
            get { return m_Partition.InMemoryPriority; }
        }

        public InMemoryDistribute InMemoryDistribute
        {
            get { return m_Partition.InMemoryDistribute; }
        }

        public InMemoryDuplicate InMemoryDuplicate
        {
            get { return m_Partition.InMemoryDuplicate; }
        }
    }
    
    internal sealed class CreateHeapTableHashPartition : CreateHashPartition, IHeapTablePartitionScriptInfo
    {
        private readonly IHeapTablePartition m_Partition;

        public CreateHeapTableHashPartition(IHeapTablePartition partition, DatabaseVersion targetVersion) : base(partition, targetVersion)
        {
            m_Partition = partition;
        }
    }
}
