using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Fetches a bound database's changes to commit (written from the callers).
    /// </summary>
    public interface ICommitEngine
    {
        IChangesModel GetChanges(IBoundDatabase database);
    }
}
