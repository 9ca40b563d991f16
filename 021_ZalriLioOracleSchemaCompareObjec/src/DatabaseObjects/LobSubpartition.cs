/*
 * Holds the LOB storage settings of one column inside a heap-table subpartition: the column it
 * belongs to, its LOB type, whether it is a SecureFile, and its tablespace. The constructor fixes
 * the column name and LOB type; the other two are set internally afterwards.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class LobSubpartition : StorageBase, ILobSubpartition
    {
        private readonly LobType m_LobType;

        internal LobSubpartition(string fieldName, LobType lobType)
        {
            m_LobType = lobType;
            ColumnName = fieldName;
        }

        #region ILobSubpartition Members

        public LobType LobType
        {
            get { return m_LobType; }
        }

        #endregion

        #region IColumnProperty Members

        public string ColumnName
        {
            get;
            private set;
        }

        #endregion

        public bool SecureFile
        {
            get; internal set;
        }

        public string Tablespace
        {
            get; internal set;
        }
    }
}
