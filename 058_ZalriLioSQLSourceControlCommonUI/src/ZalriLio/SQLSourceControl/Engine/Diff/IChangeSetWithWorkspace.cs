namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A change set together with the source-control workspace it was built from.
    /// </summary>
    public interface IChangeSetWithWorkspace : IChangeSet
    {
    }
}
