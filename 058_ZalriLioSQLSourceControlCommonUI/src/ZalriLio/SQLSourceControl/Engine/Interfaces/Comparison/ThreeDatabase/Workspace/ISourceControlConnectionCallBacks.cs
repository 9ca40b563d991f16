namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Everything the host answers for a background source-control operation: warnings to the user
    /// and query windows.
    /// </summary>
    public interface ISourceControlConnectionCallBacks : INotifyUserCallbacks, IQueryWindowCallbacks
    {
    }
}
