namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Provides extended information about columns within a NESTED TABLE.
    /// </summary>
    public interface ITableColumn
    {
        /// <summary>
        /// The schema the parent column. is in.
        /// </summary>
        string Schema { get; }

        /// <summary>
        /// The name of the parent column. The name of this nested column can be retrieved using Table(Name).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// True if the nested table is an expression.
        /// </summary>
        bool Expression { get; }

        /// <summary>
        /// DDL expression for the column This will be the same as the full parent column name.
        /// </summary>
        string Column { get; }
    }
}
