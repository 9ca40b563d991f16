namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Messages of the range checks in EngineOptions' setters; {0} is the rejected value.
    /// </summary>
    internal static class EngineOptionsMessages
    {
        internal static string TabSizeMin() { return "TabSize must be >= 1, but was {0}"; }
        internal static string CandidateListPopulation() { return "{0} is not a valid CandidateListPopulationBehaviour"; }
        internal static string MaxParseBlockLines() { return "MaximumParseBlockSizeLines must be >= 10, but was {0}"; }
        internal static string MaxRecentlyUsedCount() { return "MaximumRecentlyUsedVariablesCount must be >= 2, but was {0}"; }
        internal static string MruCrossDBObjectCacheSize() { return "MruCrossDBObjectCacheSize must be >= 10, but was {0}"; }
        internal static string LogFileMaxAge() { return "LogFileMaxAgeDays must be >= 0, but was {0}"; }
    }
}
