namespace DependencyTracker.Core
{
    /// <summary>
    /// The values run from 0 to 5 and are passed to ISourceFactory to choose which data source to
    /// create.
    /// </summary>
    internal enum ProjectType : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
    }

    /// <summary>
    /// SyncDirection has two values, and the default value is Value0.
    /// </summary>
    internal enum SyncDirection : int
    {
        Value0 = 0,
        Value1 = 1,
    }

    internal enum SourceKind : int
    {
        Value0 = 0,
        Value1 = 1,
    }
}
