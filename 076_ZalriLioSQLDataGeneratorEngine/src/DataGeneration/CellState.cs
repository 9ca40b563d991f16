namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// Lifecycle of a single generated cell. Only Valid means a usable value is present.
    /// </summary>
    internal enum CellState
    {
        /// <summary>
        /// A value will be assigned by the server (e.g. RowVersion)
        /// </summary>
        ServerAssigned,
        /// <summary>
        /// The value is not avaliable for generation (e.g. a Generator isn't found)
        /// </summary>
        NotAvailable,
        /// <summary>
        /// The value hasn't been generated yet
        /// </summary>
        NotCalculated,
        /// <summary>
        /// The generator is currently calculating
        /// </summary>
        Calculating,
        /// <summary>
        /// A value has been calculated by a generator
        /// </summary>
        Valid,
        /// <summary>
        /// The generator has exhausted all its possible valid values
        /// </summary>
        Exhausted,
        /// <summary>
        /// The generator threw an exception (Most likely a ValueOutOfRange exception)
        /// </summary>
        Exception
    }
}
