/*
 * Wraps one LOB storage entry for scripting and passes its LOB settings straight through. It
 * decides whether the TABLESPACE clause is needed by checking the LOB type and comparing its
 * tablespace with the parent segment's. The top-level and IOT flags given by the creator only
 * affect that decision.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public sealed class CreateLobPartition : CreateStorage, ILobPartitionScriptInfo
    {
        readonly ILobPartition m_Storage;
        readonly bool m_TopLevel;
        readonly string m_ParentTablespace;
        /// <summary>
        /// Stays false when the four-argument constructor is used.
        /// </summary>
        readonly bool m_IOTTable;
        public CreateLobPartition(ILobPartition storage, DatabaseVersion targetVersion, bool topLevel, string parentTablespace, bool iotTable)
            : base(storage, targetVersion)
        {
            m_Storage = storage;
            m_TopLevel = topLevel;
            m_ParentTablespace = parentTablespace;
            m_IOTTable = iotTable;
        }

        public CreateLobPartition(ILobPartition storage, DatabaseVersion targetVersion, bool topLevel, string parentTablespace)
            : base(storage, targetVersion)
        {
            m_Storage = storage;
            m_TopLevel = topLevel;
            m_ParentTablespace = parentTablespace;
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

        public bool? SecureFile
        {
            get { return m_Storage.SecureFile; }
        }

        public bool? InRowStorage
        {
            get { return m_Storage.InRowStorage; }
        }

        public int? Chunk
        {
            get { return m_Storage.Chunk; }
        }

        public byte? PctVersion
        {
            get { return m_Storage.PctVersion; }
        }

        public decimal? Freepools
        {
            get { return m_Storage.Freepools; }
        }

        public LobCache? Cache
        {
            get { return m_Storage.Cache; }
        }

        public LobCompression? Compression
        {
            get { return m_Storage.Compression; }
        }

        public bool? Deduplicate
        {
            get { return m_Storage.Deduplicate; }
        }

        public string SegmentName
        {
            get { return m_Storage.SegmentName; }
        }

        public override bool IncludeTablespace
        {
            get
            {
                switch (m_Storage.LobType)
                {
                    // A LOB index names its tablespace only at top level and only when it differs
                    // from the parent. For example, partition "USERS" under parent "DATA" at top
                    // level gives true, but the same pair below top level gives false.
                    case LobType.LobIndex: return m_TopLevel && Tablespace != m_ParentTablespace;
                    case LobType.Externally: return false; // Not applicable
                    case LobType.IOT: return true;
                    // Other types repeat the tablespace when it differs from the parent, and
                    // always inside an IOT table. For example, "USERS" under parent "USERS" gives
                    // false unless m_IOTTable is set. A null parent tablespace, as
                    // CreateLobVarrayStorage passes, makes any non-null tablespace count as
                    // different.
                    default: return Tablespace != m_ParentTablespace || m_IOTTable;
                }
            }
        }

        public override bool? Logging
        {
            get { return m_Storage.Logging; }
        }
    }
}
