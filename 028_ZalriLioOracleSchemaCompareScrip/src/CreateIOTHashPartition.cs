/*
 * Adapts an index-organized table hash partition for scripting, adding its overflow storage to the
 * hash-partition data from CreateHashPartition. The overflow segment is wrapped in a nested
 * storage adapter that carries the target version and always asks for its tablespace to be
 * scripted.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

    internal sealed class CreateIOTHashPartition : CreateHashPartition, IIOTPartitionScriptInfo, IInMemory
    {
        private readonly IIOTPartition m_Partition;

        public CreateIOTHashPartition(IIOTPartition partition, DatabaseVersion targetVersion)
            : base(partition, targetVersion)
        {
            m_Partition = partition;
        }

        public ISegmentStorageScriptInfo OverflowStorage
        {
            get
            {
                // A partition without an overflow segment reports null instead of an empty
                // wrapper.
                if (m_Partition.OverflowStorage == null)
                    return null;

                return new CreateIOTHashOverflowPartition(m_Partition.OverflowStorage, TargetVersion);
            }
        }

        /// <summary>
        /// Wrap naked Segment storage to get access to tablespace name
        /// </summary>
        private sealed class CreateIOTHashOverflowPartition : UnusedSegmentStorage
        {
            private readonly DatabaseVersion m_Version;
            private readonly ISegmentStorage m_OverflowStorage;

            public CreateIOTHashOverflowPartition(ISegmentStorage storage, DatabaseVersion targetVersion)
            {
                m_Version = targetVersion;
                m_OverflowStorage = storage;
            }

            public override DatabaseVersion TargetVersion
            {
                get { return m_Version; }
            }

            public override string Tablespace
            {
                get { return m_OverflowStorage.Tablespace; }
            }

            /// <summary>
            /// Forced to true so the overflow tablespace is always scripted; the other storage
            /// members come from the UnusedSegmentStorage base.
            /// </summary>
            public override bool IncludeTablespace
            {
                get { return true; }
            }
        }
    }
}
