using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores
{
    /// <summary>
    /// The conflict-resolution stores of the session, one a database (written from the callers: the
    /// controller hands each bound database its store; the commit engine and the task controllers
    /// take the factory but call no member of it).
    /// </summary>
    internal sealed class ConflictResolutionStoreFactory : IConflictResolutionStoreFactory
    {
        private readonly Dictionary<DatabaseId, ConflictResolutionStore> m_Stores = new Dictionary<DatabaseId, ConflictResolutionStore>();

        public ConflictResolutionStore For(DatabaseId databaseId)
        {
            lock (m_Stores)
            {
                if (!m_Stores.TryGetValue(databaseId, out var store))
                    m_Stores[databaseId] = store = new ConflictResolutionStore();
                return store;
            }
        }
    }
}
