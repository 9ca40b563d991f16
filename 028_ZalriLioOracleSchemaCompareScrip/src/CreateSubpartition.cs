/*
 * A common base for subpartition script adapters. It holds the model subpartition and the target
 * database version. It forwards naming, value, tablespace, indexing, compression and in-memory
 * settings to the scripters through ISubpartitionScriptInfo and IInMemory. Subclasses such as the
 * heap-table and index variants add their own data and override the two virtual members to change
 * what gets scripted.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

    internal abstract class CreateSubpartition : ISubpartitionScriptInfo, IInMemory
    {
        private readonly DatabaseVersion m_Version;

        protected CreateSubpartition(ISubpartition partition, DatabaseVersion targetVersion)
        {
            Partition = partition;
            m_Version = targetVersion;
        }

        public DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public string Name
        {
            get { return Partition.Name; }
        }

        public bool SystemName
        {
            get { return Partition.SystemName; }
        }

        public string Value
        {
            get { return Partition.Value; }
        }

        public string Tablespace
        {
            get { return Partition.Tablespace; }
        }

        public PartitionIndexing PartitionIndexing
        {
            get { return Partition.PartitionIndexing; }
        }

        /// <summary>
        /// Virtual so that a subclass can suppress compression; CreateIndexSubpartition returns
        /// null here for non-global indexes.
        /// </summary>
        public virtual CompressionLevel CompressionLevel
        {
            get { return Partition.CompressionLevel; }
        }

        /// <summary>
        /// Defaults to null, meaning no unusable state is reported for this kind of subpartition;
        /// index subpartitions override it with the model's flag.
        /// </summary>
        public virtual bool? Unusable
        {
            get { return null; }
        }

        public bool InMemory
        {
            get { return Partition.InMemory; }
        }

        public InMemoryMemCompress InMemoryMemCompress
        {
            get { return Partition.InMemoryMemCompress; }
        }

        public InMemoryPriority InMemoryPriority
        {
            get { return Partition.InMemoryPriority; }
        }

        public InMemoryDistribute InMemoryDistribute
        {
            get { return Partition.InMemoryDistribute; }
        }

        public InMemoryDuplicate InMemoryDuplicate
        {
            get { return Partition.InMemoryDuplicate; }
        }

        /// <summary>
        /// Protected so that subclasses can read model data this base does not forward; it is set
        /// once, in the constructor.
        /// </summary>
        protected readonly ISubpartition Partition;
    }
}
