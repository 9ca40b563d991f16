namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums
{
    /// <summary>
    /// The temporal role of a table
    /// </summary>
    public enum TemporalType
    {
        /// <summary>
        /// Not a temporal table.
        /// </summary>
        NonTemporalTable,
        /// <summary>
        /// A history table which captures the change history of another system-versioned table.
        /// </summary>
        HistoryTable,
        /// <summary>
        /// A system-versioned temporal table which holds the current value of all records.
        /// </summary>
        TemporalTable
    }
}
