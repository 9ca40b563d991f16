namespace ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores
{
    /// <summary>
    /// The conflict-resolution store factory the commit engine and the task controllers take
    /// (written from the callers: no file calls a member of it, so it has none).
    /// </summary>
    internal sealed class ConflictResolutionStoreFactory : IConflictResolutionStoreFactory
    {
    }
}
