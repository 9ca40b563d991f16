/*
 * Adapts a heap-table subpartition for scripting, adding its LOB subpartitions to the shared
 * subpartition data that CreateSubpartition already exposes.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;

    internal sealed class CreateHeapTableSubpartition : CreateSubpartition, IHeapTableSubpartitionScriptInfo
    {
        private readonly IHeapTableSubpartition m_Partition;

        public CreateHeapTableSubpartition(IHeapTableSubpartition partition, DatabaseVersion targetVersion)
            : base(partition, targetVersion)
        {
            m_Partition = partition;
        }

        public IEnumerable<ILobSubpartitionScriptInfo> LobSubpartitions
        {
            // Select is deferred, so each enumeration creates fresh CreateLobSubpartition
            // wrappers, and every wrapper uses this subpartition's target version.
            get { return m_Partition.LobSubpartitions.Select(p => new CreateLobSubpartition(p, TargetVersion)); }
        }
    }
}
