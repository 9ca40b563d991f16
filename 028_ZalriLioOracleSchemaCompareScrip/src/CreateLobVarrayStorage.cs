/*
 * Exposes only the LOB partitions of a segment. Every plain storage value comes back null from
 * UnusedSegmentStorage and its tablespace is null, so each partition is compared against a null
 * parent tablespace.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    sealed class CreateLobVarrayStorage : UnusedSegmentStorage
    {
        private readonly DatabaseVersion m_Version;
        private readonly bool m_TopLevel;
        private readonly ISegmentStorage m_Storage;
        public CreateLobVarrayStorage(ISegmentStorage storage, DatabaseVersion targetVersion, bool topLevel)
        { m_Storage = storage; m_Version = targetVersion; m_TopLevel = topLevel; }

        public override DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public override IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            // Built lazily, so each enumeration creates new CreateLobPartition objects.
            get { return m_Storage.LobPartitions.Select(p => new CreateLobPartition(p, TargetVersion, m_TopLevel, Tablespace)); }
        }
    }
}
