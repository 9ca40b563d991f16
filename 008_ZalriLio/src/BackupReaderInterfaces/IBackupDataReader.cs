using System.Data;

namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// Reads a table's rows from a backup; sql_variant columns come back as <see cref="ISqlVariant"/>.
    /// </summary>
    public interface IBackupDataReader : IDataReader
    {
        ISqlVariant GetSqlVariant(int i);
    }
}
