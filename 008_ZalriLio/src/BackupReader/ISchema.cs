using System.Collections.Generic;
using ITableColumn = ZalriLio.BackupReader.MTFReader.ITableColumn;

namespace ZalriLio.BackupReader
{
    /// <summary>
    /// Columns of a table reachable by id, by name and in order.
    /// </summary>
    internal interface ISchema
    {
        /// <summary>
        /// Container of columns indexed by number
        /// </summary>
        Dictionary<int, ITableColumn> ColumnIDMap { get; }
        
        /// <summary>
        /// Container of Columns indexed by name
        /// </summary>
        Dictionary<string, ITableColumn> ColumnNameMap { get; }
        
        /// <summary>
        /// Container of columns
        /// </summary>
        ITableColumn[] Columns { get; }
        
        /// <summary>
        /// Count of entries in Columns.
        /// </summary>
        int ColumnCount { get; }
    }
}
