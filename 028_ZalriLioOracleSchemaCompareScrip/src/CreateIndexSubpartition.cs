/*
 * Adapts an index subpartition for scripting, overriding the base defaults so that the unusable
 * state is reported and compression depends on whether the index is global.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

    internal class CreateIndexSubpartition : CreateSubpartition
    {
        private readonly IIndexSubpartition m_IndexSubpartition;
        private readonly bool m_IsGlobal;

        public CreateIndexSubpartition(IIndexSubpartition partition, DatabaseVersion targetVersion, bool isGlobal)
            : base(partition, targetVersion)
        {
            m_IndexSubpartition = partition;
            m_IsGlobal = isGlobal;
        }

        public override bool? Unusable
        {
            get { return m_IndexSubpartition.Unusable; }
        }

        public override CompressionLevel CompressionLevel
        {
            // Local index subpartitions report null compression, so only a global index carries
            // the subpartition's compression level into the script.
            get { return m_IsGlobal ? Partition.CompressionLevel : null; }
        }
    }
}
