/*
 * An object explorer state service and database change notifier that provides nothing.
 * Subscriptions to the state-changed event are accepted and dropped, so the event never fires.
 * Every query, notification and mapping lookup throws InvalidOperationException. The only member a
 * caller can use without an exception is the event.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Disabled
{
    class DisabledStateService : Engine.Interfaces.Ssms.ObjectExplorer.IObjectExplorerStateService, INotifyDatabaseChanges
    {
        /// <summary>
        /// The empty add and remove bodies keep no handlers. Subscribing and unsubscribing
        /// therefore both succeed, and no event is ever raised.
        /// </summary>
        public event EventHandler<DatabaseObjectsStateChangedEventArgs> DatabaseObjectsStateChanged
        {
            add {}
            remove {}
        }

        /// <summary>
        /// The lookups fail at once instead of returning an empty collection, so callers get no
        /// objects to walk.
        /// </summary>
        public IDatabaseObjectCollection GetDatabase(DatabaseId databaseId)
        {
            throw new InvalidOperationException();
        }

        public IDatabaseObjectCollection GetFolder(DatabaseId databaseId, params DalbeBex.Engine.ObjectType[] objectTypes)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Throws instead of returning false, so it cannot be used to test whether a database is
        /// linked.
        /// </summary>
        public bool GetIsLinked(DatabaseId databaseId) => throw new InvalidOperationException();

        public DifferenceState GetDifferenceState(IDatabaseObjectCollection databaseObjectCollection)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The notification methods also throw, so a caller that pushes loading or reset updates
        /// fails at the first call.
        /// </summary>
        public void NotifyDatabaseLoading(DatabaseId databaseId) => throw new InvalidOperationException();

        public void NotifyDatabaseStateReset(DatabaseId databaseId, bool onlyIfLoading = false) => throw new InvalidOperationException();

        public void NotifyDatabaseStateReset(IDictionary<DatabaseObjectId, DifferenceTypeInIsolation> changes,
            IObjectMapping schemaObjectMapping,
            IObjectMapping dataObjectMapping,
            DatabaseId databaseId) => throw new InvalidOperationException();

        public void NotifyDatabaseDifferenceFilterChanged(DatabaseId databaseId, Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet differenceFilterSet) => throw new InvalidOperationException();

        /// <summary>
        /// Poll results are never read; the call fails before anything in the collection is
        /// touched.
        /// </summary>
        public void NotifyDatabaseObjectStateChange(ICollection<IDatabasePollResult> pollResults) => throw new InvalidOperationException();

        public void NotifyDatabaseObjectsUpToDate(IEnumerable<DatabaseObjectId> committedObjects, DatabaseId databaseId) => throw new InvalidOperationException();

        public void NotifyDatabaseObjectsRetrieved(IEnumerable<DatabaseObjectId> retrievedObjects, DatabaseId databaseId) => throw new InvalidOperationException();

        public void NotifyDatabaseDisconnected(DatabaseId databaseId) => throw new InvalidOperationException();

        /// <summary>
        /// These Try-style methods throw instead of returning false with a null mapping, unlike the
        /// usual Try pattern, so callers cannot use them to probe.
        /// </summary>
        public bool TryGetSchemaObjectMapping(DatabaseId databaseId, out IObjectMapping objectMapping) => throw new InvalidOperationException();

        public bool TryGetDataObjectMapping(DatabaseId databaseId, out IObjectMapping dataObjectMapping) => throw new InvalidOperationException();

    }
}
