using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// The databases linked to source control, as kept on disk (written from the callers): each
    /// by server and database name; connection strings, which may hold a password, are not kept.
    /// </summary>
    public class LinkedDatabaseStoreSerializable
    {
        public List<LinkedDatabaseEntry> LinkedDatabases { get; set; } = new List<LinkedDatabaseEntry>();

        public class LinkedDatabaseEntry
        {
            public string ServerAndInstanceName { get; set; }

            public string DatabaseName { get; set; }
        }
    }

    /// <summary>
    /// The linked databases (written from the callers: PersistenceModule binds it as a singleton
    /// with the file name of the linked-databases store; the add-in asks IsLinked and calls Persist
    /// as it shuts down). The file is read once, when the store is made; links change in memory
    /// until Persist writes them.
    /// </summary>
    public class LinkedDatabaseStore : ILinkedDatabaseStore
    {
        readonly object m_Lock = new object();
        readonly IPersistentStore<LinkedDatabaseStoreSerializable> m_Store;
        readonly LinkedDatabaseStoreSerializable m_Linked;

        public LinkedDatabaseStore(IPersistentStoreFactory persistentStoreFactory, string fileName)
        {
            m_Store = persistentStoreFactory.Get<LinkedDatabaseStoreSerializable>(fileName, nameof(LinkedDatabaseStore));
            m_Linked = m_Store.Load();
        }

        public bool IsLinked(DatabaseId databaseId)
        {
            lock (m_Lock)
            {
                return m_Linked.LinkedDatabases.Any(entry => Names(entry, databaseId));
            }
        }

        public void Link(DatabaseId databaseId)
        {
            lock (m_Lock)
            {
                if (!m_Linked.LinkedDatabases.Any(entry => Names(entry, databaseId)))
                {
                    m_Linked.LinkedDatabases.Add(new LinkedDatabaseStoreSerializable.LinkedDatabaseEntry
                    {
                        ServerAndInstanceName = databaseId.ServerAndInstanceName,
                        DatabaseName = databaseId.DatabaseName
                    });
                }
            }
        }

        public void Unlink(DatabaseId databaseId)
        {
            lock (m_Lock)
            {
                m_Linked.LinkedDatabases.RemoveAll(entry => Names(entry, databaseId));
            }
        }

        public void Persist()
        {
            lock (m_Lock)
            {
                m_Store.Save(m_Linked);
            }
        }

        /// <summary>
        /// The same database as DatabaseId.Equals sees it: server and database name, ignoring case.
        /// </summary>
        static bool Names(LinkedDatabaseStoreSerializable.LinkedDatabaseEntry entry, DatabaseId databaseId) =>
            databaseId.Equals(new DatabaseId(null, entry.ServerAndInstanceName, entry.DatabaseName));
    }
}
