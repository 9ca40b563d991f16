namespace ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores
{
    /// <summary>
    /// Makes the stores that keep the user's conflict decisions. The commit engine takes one; no
    /// file calls a member of it (written from the callers).
    /// </summary>
    public interface IConflictResolutionStoreFactory
    {
    }
}
