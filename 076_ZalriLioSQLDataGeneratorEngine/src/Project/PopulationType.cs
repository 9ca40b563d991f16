namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// Determines the way the table is populated.
    /// </summary>
    public enum PopulationType
    {
        /// <summary>
        /// Never given a row count (a new PopulationDetails); the table sets 1000 rows when it is generated.
        /// </summary>
        NotSet,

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
