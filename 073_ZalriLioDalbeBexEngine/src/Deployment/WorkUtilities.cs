/*
 * Supplies a progress tracker for given options and target features, and a set of flags that
 * classify deployment statement batches.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    using ZalriLio.Legacy.ProgressTasks;
    using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
    using System;

    internal interface IProgressTrackerProvider
    {
        ProgressTracker GetProgressTracker(Options options, IFeatureChecker targetFeatures);
    }

    /// <summary>
    /// Each member is a single bit, so kinds combine: DataDefinition | Comment gives 0x21. None is
    /// 0, and HasFlag(None) is true for any value.
    /// </summary>
    [Flags]
    internal enum BatchType
    {
        None = 0,
        DataDefinition = 1,
        DataManipulation = 2,
        TransactionControl = 4,
        SessionControl = 8,
        BatchControl = 0x10,
        Comment = 0x20,
        Logging = 0x40,
        ErrorHandling = 0x80,
        NonBatchStatement = 0x100
    }
}
