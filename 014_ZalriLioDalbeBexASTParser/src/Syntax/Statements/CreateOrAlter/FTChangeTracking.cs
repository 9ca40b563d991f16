namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Specifies how to track changes.
    /// </summary>
    public enum FTChangeTracking
    {
        /// <summary>
        /// The implicit values are Unknown 0, Manual 1, Off 3 and OffNoPopulation 4.
        /// </summary>
        Unknown,
        /// <summary>
        /// Does not automatically propagate changes.
        /// </summary>
        Manual,
        /// <summary>
        /// Automatically populates the index after updating 
        /// the corresponding full-text index table.
        /// </summary>
        Default = 2,
        /// <summary>
        /// Automatically propagates changes as they occur in the base table.
        /// </summary>
        Auto = 2,
        /// <summary>
        /// Disables change tracking.
        /// Using OFF, means that SQL Server does not keep track of associated changes. 
        /// If you specify this keyword, an incremental population cannot be performed. 
        /// You will receive an error if you specify an incremental population to be performed.
        /// </summary>
        Off,
        /// <summary>
        /// Suppresses population upon change tracking creation.
        /// Using OFF with NO POPULATION, means that SQL Server does not keep track of changes 
        /// and does not propagate the changes to the full-text index.
        /// </summary>
        OffNoPopulation
    }
}
