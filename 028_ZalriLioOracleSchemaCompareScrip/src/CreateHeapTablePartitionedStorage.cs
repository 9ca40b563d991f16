/*
 * Builds the script view of a partitioned heap table's storage, turning partitions and template
 * subpartitions into scripter objects for the target version. Partitions picks the hash or
 * non-hash partition wrapper from the partitioning type. SubpartitionTemplate either wraps the
 * template's entries or emits placeholder subpartitions when the template's reported count differs
 * from the number of entries it holds. Both properties are iterators, so nothing is built until
 * enumerated and each enumeration rebuilds the wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal sealed class CreateHeapTablePartitionedStorage : CreatePartitionedStorage, IPartitionedHeapTableStorageScriptInfo
    {
        /// <summary>
        /// Placeholder subpartition: getters return null, false or zero and setters discard their
        /// values, so a wrapper built on it carries no name or settings.
        /// </summary>
        private sealed class EmptySubpartition : IHeapTableSubpartition
        {
            public string Name
            {
                get { return null; }
            }

            public string Value
            {
                get { return null; }
            }

            public int SubPartNumber
            {
                get { return 0; }
            }

            public bool SystemName
            {
                get { return false; }
            }

            public PartitionIndexing PartitionIndexing
            {
                get { return null; }
            }

            public IKeyedCollection<ILobSubpartition> LobSubpartitions
            {
                get { return null; }
            }

            public string Tablespace
            {
                get { return null; }
                set { }
            }

            public CompressionLevel CompressionLevel
            {
                get { return null; }
                set { }
            }

            public bool InMemory
            {
                get { return false; }
            }

            public InMemoryMemCompress InMemoryMemCompress
            {
                get { return null; }
            }

            public InMemoryPriority InMemoryPriority
            {
                get { return null; }
            }

            public InMemoryDistribute InMemoryDistribute
            {
                get { return null; }
            }

            public InMemoryDuplicate InMemoryDuplicate
            {
                get { return null; }
            }
        }

        private readonly IPartitionedHeapTableStorage m_Storage;

        public CreateHeapTablePartitionedStorage(IPartitionedHeapTableStorage storage, DatabaseVersion targetVersion)
            : base(storage, targetVersion)
        {
            m_Storage = storage;
        }

        public string ReferencePartitionKey
        {
            get { return m_Storage.ReferencePartitionKey; }
        }

        public bool? IsAutomatic
        {
            get { return m_Storage.IsAutomatic; }
        }

        public IEnumerable<ISubpartitionScriptInfo> SubpartitionTemplate
        {
            get
            {
                // A mismatch between SubpartitionCount and the held entries, such as a count of 4
                // with no entries, yields four placeholders; equal counts wrap the real entries.
                if (m_Storage.SubpartitionTemplate.SubpartitionCount != m_Storage.SubpartitionTemplate.Count)
                {
                    // One instance serves every placeholder because it holds no state.
                    var emptySubpartition = new EmptySubpartition();
                    for (int i = 0; i < m_Storage.SubpartitionTemplate.SubpartitionCount; i++)
                    {
                        yield return new CreateHeapTableSubpartition(emptySubpartition, TargetVersion);
                    }
                }
                else
                {
                    // OfType drops entries that are not IHeapTableSubpartition, so fewer wrappers
                    // than Count may be yielded.
                    foreach (IHeapTableSubpartition partition in m_Storage.SubpartitionTemplate.OfType<IHeapTableSubpartition>())
                    {
                        yield return new CreateHeapTableSubpartition(partition, TargetVersion);
                    }
                }
            }
        }

        public override IEnumerable<IPartitionScriptInfo> Partitions
        {
            get
            {
                // Only Hash partitioning gets CreateHeapTableHashPartition; all other partitioning
                // types use CreateHeapTablePartition.
                if (m_Storage.PartitioningType == PartitioningType.Hash)
                {
                    // The foreach cast needs every element to be an IHeapTablePartition; any other
                    // element throws InvalidCastException during enumeration.
                    foreach (IHeapTablePartition partition in m_Storage.Partitions)
                    {
                        yield return new CreateHeapTableHashPartition(partition, TargetVersion);
                    }
                }
                else
                {
                    foreach (IHeapTablePartition partition in m_Storage.Partitions)
                    {
                        yield return new CreateHeapTablePartition(partition, TargetVersion);
                    }
                }
            }
        }
    }
}
