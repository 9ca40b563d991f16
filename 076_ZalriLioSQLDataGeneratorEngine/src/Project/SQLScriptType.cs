namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// Determines the type of SQL Script.
    /// </summary>
    public enum SQLScriptType
    {
        /// <summary>
        /// The SQL Script is an external file.
        /// </summary>
        ExternalSQLFile,
        
        /// <summary>
        /// The SQL Script is contained withinSQL Data Generator's project file..
        /// </summary>
        InternalSQLScript
    }
}
