using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The linked-database store as the engine's controller changes it: a link is added when a
    /// database is linked, found again by its database, and removed on unlinking (written from the
    /// controller's callers), and read again by the store watcher.
    /// </summary>
    public interface IEditableLinkedDatabaseStore : ILinkedDatabaseStore
    {
        bool TryGetLinkedDatabase(DatabaseId databaseId, out ILinkedDatabase linkedDatabase);

        void Add(ILinkedDatabase linkedDatabase);

        void Remove(DatabaseId databaseId);

        /// <summary>The link's filter rules, kept with the link (the bound database's callers).</summary>
        IDifferenceFilterSet GetDifferenceFilter(DatabaseId databaseId);

        void SetDifferenceFilter(DatabaseId databaseId, IDifferenceFilterSet differenceFilterSet);

        /// <summary>Reads the links again from disk, where another studio instance may have changed them.</summary>
        void Reload();
    }
}
