/*
 * Script view of partitioned index storage that adds the Global flag and storage-level compression
 * to CreatePartitionedStorage and wraps each partition by partitioning type. Non-hash partitions
 * receive the Global flag, which they pass on to their subpartition wrappers. Partitions is an
 * iterator, so wrappers are built lazily on each enumeration.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal sealed class CreateIndexPartitionedStorage : CreatePartitionedStorage, IPartitionedIndexStorageScriptInfo
    {
        private readonly IPartitionedIndexStorage m_Storage;

        public CreateIndexPartitionedStorage(IPartitionedIndexStorage storage, DatabaseVersion targetVersion)
            : base(storage, targetVersion)
        {
            m_Storage = storage;
        }

        public bool Global
        {
            get { return m_Storage.Global; }
        }

        public override IEnumerable<IPartitionScriptInfo> Partitions
        {
            get
            {
                // Hash partitions get CreateIndexHashPartition with only the version; other types
                // get CreateIndexPartition with Global as well. The foreach cast requires
                // IIndexPartition elements and throws otherwise.
                if (m_Storage.PartitioningType == PartitioningType.Hash)
                {
                    foreach (IIndexPartition partition in m_Storage.Partitions)
                    {
                        yield return new CreateIndexHashPartition(partition, TargetVersion);
                    }
                }
                else
                {
                    foreach (IIndexPartition partition in m_Storage.Partitions)
                    {
                        yield return new CreateIndexPartition(partition, TargetVersion, Global);
                    }
                }
            }
        }

        public CompressionLevel CompressionLevel
        {
            // Read through IPartitionedStorage; the cast throws InvalidCastException if the
            // storage does not implement it.
            get { return ((IPartitionedStorage)m_Storage).CompressionLevel; }
        }
    }
}
