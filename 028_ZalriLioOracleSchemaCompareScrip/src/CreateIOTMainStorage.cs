/*
 * Wraps the main index segment of an index-organized table as top-level segment storage with its
 * compression level, but reports no LOB partitions.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    class CreateIOTMainStorage : CreateSegmentStorage, IIndexStorageScriptInfo
    {
        readonly IIndexStorage m_Storage;
        public CreateIOTMainStorage(IIndexStorage storage, DatabaseVersion targetVersion)
            : base(storage, targetVersion, true)
        {
            m_Storage = storage;
        }

        public override IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            // Empty because StorageScripter scripts IOT LOBs afterwards through
            // CreateLobVarrayStorage.
            get { yield break; }
        }

        public ObjectModel.Interfaces.Enums.CompressionLevel CompressionLevel
        {
            get { return m_Storage.CompressionLevel; }
        }
    }
}
