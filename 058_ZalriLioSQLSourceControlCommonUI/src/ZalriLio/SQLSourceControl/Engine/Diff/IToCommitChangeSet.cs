namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes of a database that are ready to commit to source control.
    /// </summary>
    public interface IToCommitChangeSet : IChangeSetWithWorkspace
    {
    }
}
