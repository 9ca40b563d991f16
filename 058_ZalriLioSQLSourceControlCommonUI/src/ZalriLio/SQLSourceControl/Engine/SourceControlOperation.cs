namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// The source-control operation a synchronization script was run for (written from the callers).
    /// </summary>
    public enum SourceControlOperation
    {
        GetFromSourceControl,
        RevertFromSourceControl,
        CommitToSourceControl
    }
}
