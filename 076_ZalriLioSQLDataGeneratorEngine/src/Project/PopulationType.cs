namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// Determines the way the table is populated.
    /// </summary>
    public enum PopulationType
    {
        /// <summary>
        /// Generate a number of rows based on the number of rows in the tables source.
        /// </summary>
        MappedTableCount,

        /// <summary>
        /// Generate a set number of rows
        /// </summary>
        RowCount,

        /// <summary>
        /// Create a proportion based on another tables number of rows.
        /// </summary>
        Proportion,

        /// <summary>
        /// Generate data for a period of time.
        /// </summary>
        Time
    }
}
