using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState
{
    /// <summary>
    /// What the object explorer shows of each database (written from the callers: SscCompareModule
    /// binds it for both interfaces; the view controller, the dialog launcher and the icon chooser
    /// ask it). Whether a database is linked comes from the linked-database store. A database's
    /// objects and their differences are known only from poll results, which nothing in the tree
    /// hands it yet: until then a database has no objects and no difference state is known (null).
    /// </summary>
    public class ObjectExplorerStateService : IObjectExplorerStateService, INotifyDatabaseChanges
    {
        readonly ILinkedDatabaseStore m_LinkedDatabaseStore;

        public ObjectExplorerStateService(ILinkedDatabaseStore linkedDatabaseStore)
        {
            m_LinkedDatabaseStore = linkedDatabaseStore;
        }

        public event EventHandler<DatabaseObjectsStateChangedEventArgs> DatabaseObjectsStateChanged;

        public IDatabaseObjectCollection GetDatabase(DatabaseId databaseId) => new EmptyDatabaseObjectCollection();

        public bool GetIsLinked(DatabaseId databaseId) => m_LinkedDatabaseStore.IsLinked(databaseId);

        public DifferenceState GetDifferenceState(IDatabaseObjectCollection databaseObjectCollection) => null;

        /// <summary>
        /// The database's nodes are drawn again, now as loading.
        /// </summary>
        public void NotifyDatabaseLoading(DatabaseId databaseId) =>
            DatabaseObjectsStateChanged?.Invoke(this, new DatabaseObjectsStateChangedEventArgs());

        /// <summary>
        /// The filter decides which objects the nodes show as changed, so they are drawn again.
        /// </summary>
        public void NotifyDatabaseDifferenceFilterChanged(DatabaseId databaseId, Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet differenceFilterSet) =>
            DatabaseObjectsStateChanged?.Invoke(this, new DatabaseObjectsStateChangedEventArgs());
    }
}
