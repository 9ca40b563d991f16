namespace ZalriLio.DalbeBex.Engine.ExtensionMethods
{
    /// <summary>
    /// Which database of a comparison is deployed from and which to: runOnTwo deploys database
    /// one's objects to database two.
    /// </summary>
    internal static class DifferenceExtensions
    {
        internal static Database GetSourceDatabase(this Differences differences, bool runOnTwo)
        {
            return runOnTwo ? differences.Database1 : differences.Database2;
        }

        internal static Database GetTargetDatabase(this Differences differences, bool runOnTwo)
        {
            return runOnTwo ? differences.Database2 : differences.Database1;
        }

        internal static void GetSourceAndTargetDatabase(this Differences differences, bool runOnTwo, out Database sourceDatabase, out Database targetDatabase)
        {
            sourceDatabase = differences.GetSourceDatabase(runOnTwo);
            targetDatabase = differences.GetTargetDatabase(runOnTwo);
        }
    }
}
