namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// What the engine does with a generated row that cannot be inserted as it is.
    /// </summary>
    public enum InvalidRowBehaviour
    {
        /// <summary>
        /// Raises an error when it generates data that cannot be inserted into the database.
        /// </summary>
        /// <example>Inserting a string which is to long for the field.</example>
        RaiseError,

        /// <summary>
        /// Skips rows generated that are invalid
        /// </summary>
        SkipRow,

        /// <summary>
        /// Truncates the data to fit in the column (a warning will be given).
        /// </summary>
        /// <example>Inserting a string that's too long will be truncated to the max size of the field</example> 
        Truncate
    }
}
