using BackupSqlType = ZalriLio.Shared.SQL.BackupReaderInterfaces.BackupSqlType;

namespace ZalriLio.BackupReader
{
    /// <summary>
    /// Minimal column description shared by table and index columns.
    /// </summary>
    internal interface IColumn
    {
        /// <summary>
        /// Column display name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Column display type
        /// </summary>
        BackupSqlType Xtype { get; }
        
        /// <summary>
        /// The columns number
        /// </summary>
        int ColNum { get; }
    }
}
