namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    /// <summary>
    /// Severity of an entry in the generation report.
    /// </summary>
    public enum GenerationResultLevel
    {
        /// <summary>
        /// Indicate that the result is an error
        /// </summary>
        Error,
        /// <summary>
        /// Indicate that the result is just a Warning
        /// </summary>
        Warning,
        /// <summary>
        /// Indicate that the result is Information that the user may be interested in
        /// </summary>
        Information
    }
}
