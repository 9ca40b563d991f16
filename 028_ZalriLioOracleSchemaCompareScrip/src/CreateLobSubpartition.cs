/*
 * A read-only adapter that exposes a LOB subpartition's type, column, SecureFile flag and
 * tablespace, together with the target database version, as script information. Each property
 * reads the model object on every call, and nothing is cached.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;

    internal sealed class CreateLobSubpartition : ILobSubpartitionScriptInfo
    {
        private readonly DatabaseVersion m_Version;
        private readonly ILobSubpartition m_Partition;

        public CreateLobSubpartition(ILobSubpartition partition, DatabaseVersion targetVersion)
        {
            m_Partition = partition;
            m_Version = targetVersion;
        }

        public DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public LobType LobType
        {
            get { return m_Partition.LobType; }
        }

        public string ColumnName
        {
            get { return m_Partition.ColumnName; }
        }

        /// <summary>
        /// The model's SecureFile flag is surfaced under the interface's Securefile name.
        /// </summary>
        public bool Securefile
        {
            get { return m_Partition.SecureFile; }
        }

        public string Tablespace
        {
            get { return m_Partition.Tablespace; }
        }
    }
}
