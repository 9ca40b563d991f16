using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores
{
    /// <summary>
    /// Makes the stores that keep the user's conflict decisions. The controller takes one for each
    /// database it binds; the commit engine takes the factory too but calls no member of it.
    /// </summary>
    public interface IConflictResolutionStoreFactory
    {
        ConflictResolutionStore For(DatabaseId databaseId);
    }
}
