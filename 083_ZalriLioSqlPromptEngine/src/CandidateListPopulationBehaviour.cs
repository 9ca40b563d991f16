namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Chooses between faster, shallower and slower, more thorough statement analysis.
    /// </summary>
    public enum CandidateListPopulationBehaviour
    {
        /// <summary>
        /// Perform less detailed analysis of the statement for better performance.
        /// </summary>
        OptimizeForPerformance,
        /// <summary>
        /// Perform more detailed analysis of the statement.
        /// </summary>
        OptimizeForAccuracy
    }
}
