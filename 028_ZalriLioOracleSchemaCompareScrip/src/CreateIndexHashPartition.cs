/*
 * Adapts an index hash partition for scripting, reusing CreateHashPartition for the shared
 * partition data and adding the index partition's unusable flag.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

    internal  sealed class CreateIndexHashPartition : CreateHashPartition, IIndexPartitionScriptInfo, IInMemory 
    {
        private readonly IIndexPartition m_Partition;

        public CreateIndexHashPartition(IIndexPartition partition, DatabaseVersion targetVersion)
            : base(partition, targetVersion)
        {
            m_Partition = partition;
        }

        /// <summary>
        /// Passes the model's flag straight through as a plain bool, unlike the nullable Unusable
        /// of subpartition adapters.
        /// </summary>
        public bool Unusable
        {
            get { return m_Partition.Unusable; }
        }
    }
}
