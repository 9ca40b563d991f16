namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>
    /// The handler returns the caller's choice, so a failed batch can be skipped, retried or
    /// abandoned.
    /// </summary>
    public delegate SkipRetryCancelResult SkipRetryCancelEventHandler(object sender, SkipRetryCancelEventArgs e);

    public enum SkipRetryCancelResult
    {
        Skip,
        Retry,
        Cancel
    }
}
