/*
 * An immutable schema-and-name pair implementing ITableName. The constructor fixes both values and
 * does not check them, so either one may be null.
 */
using ZalriLio.BackupReaderInterfaces;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCTableName : ITableName
    {
        private readonly string m_Schema;
        private readonly string m_TableName;

        public string Schema
        {
            get
            {
                return m_Schema;
            }
        }

        public string Name
        {
            get
            {
                return m_TableName;
            }
        }

        internal SCTableName(string schema, string tableName)
        {
            m_Schema = schema;
            m_TableName = tableName;
        }
    }
}
