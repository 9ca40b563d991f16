using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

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

            public string ScriptFolder { get; set; }

            public DevelopmentModel DevModel { get; set; }

            public string TransientPath { get; set; }

            public string WorkingBasePath { get; set; }

            /// <summary>The link's filter rules, one entry per filter type that has any.</summary>
            public List<FilterEntry> Filter { get; set; } = new List<FilterEntry>();
        }

        /// <summary>
        /// One filter type's settings: whether its objects are left out, and its rule (null: none),
        /// whose conditions are AND'ed within a group and the groups OR'ed.
        /// </summary>
        public class FilterEntry
        {
            public string FilterType { get; set; }

            public bool Excluded { get; set; }

            public FilterRuleEntry Rule { get; set; }
        }

        public class FilterRuleEntry
        {
            public bool IsInclusionFilter { get; set; }

            public List<FilterConditionEntry> Conditions { get; set; } = new List<FilterConditionEntry>();
        }

        /// <summary>A condition by the texts the rule grid shows for its property and operator.</summary>
        public class FilterConditionEntry
        {
            public int Group { get; set; }

            public string Property { get; set; }

            public string Operator { get; set; }

            public string Expression { get; set; }
        }
    }

    /// <summary>
    /// The linked databases (written from the callers: PersistenceModule binds it as a singleton
    /// with the file name of the linked-databases store; the add-in asks IsLinked and calls Persist
    /// as it shuts down). The file is read when the store is made and on Reload; links change in memory
    /// until Persist writes them. A link's filter rules are kept with it (no scripts-folder file names them).
    /// </summary>
    public class LinkedDatabaseStore : IEditableLinkedDatabaseStore
    {
        readonly object m_Lock = new object();
        readonly IPersistentStore<LinkedDatabaseStoreSerializable> m_Store;
        LinkedDatabaseStoreSerializable m_Linked;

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

        public bool TryGetLinkedDatabase(DatabaseId databaseId, out ILinkedDatabase linkedDatabase)
        {
            lock (m_Lock)
            {
                var entry = m_Linked.LinkedDatabases.FirstOrDefault(e => Names(e, databaseId));
                linkedDatabase = entry == null ? null : ToLink(entry, databaseId);
                return entry != null;
            }
        }

        public IEnumerable<ILinkedDatabase> GetLinkedDatabases()
        {
            lock (m_Lock)
            {
                return m_Linked.LinkedDatabases.Select(entry => ToLink(entry, new DatabaseId(null, entry.ServerAndInstanceName, entry.DatabaseName))).ToList();
            }
        }

        // A working folder is the one kind of link the engine makes here (its controller).
        static ILinkedDatabase ToLink(LinkedDatabaseStoreSerializable.LinkedDatabaseEntry entry, DatabaseId databaseId) =>
            new Diff.LinkedDatabase(databaseId, new WorkingFolderGenericLocation(entry.ScriptFolder, GenericHooksConfigFiles.Blank),
                entry.DevModel, entry.ScriptFolder, entry.TransientPath, entry.WorkingBasePath);

        public void Add(ILinkedDatabase linkedDatabase)
        {
            lock (m_Lock)
            {
                var databaseId = linkedDatabase.DatabaseId;
                m_Linked.LinkedDatabases.RemoveAll(entry => Names(entry, databaseId));
                m_Linked.LinkedDatabases.Add(new LinkedDatabaseStoreSerializable.LinkedDatabaseEntry
                {
                    ServerAndInstanceName = databaseId.ServerAndInstanceName,
                    DatabaseName = databaseId.DatabaseName,
                    ScriptFolder = linkedDatabase.ScriptFolderWorkspaceRootPath,
                    DevModel = linkedDatabase.DevModel,
                    TransientPath = linkedDatabase.TransientId.RootPath,
                    WorkingBasePath = linkedDatabase.WorkingBaseId.RootPath
                });
            }
        }

        public IDifferenceFilterSet GetDifferenceFilter(DatabaseId databaseId)
        {
            lock (m_Lock)
            {
                return DifferenceFilterSet.FromEntries(m_Linked.LinkedDatabases.FirstOrDefault(e => Names(e, databaseId))?.Filter);
            }
        }

        public void SetDifferenceFilter(DatabaseId databaseId, IDifferenceFilterSet differenceFilterSet)
        {
            lock (m_Lock)
            {
                var entry = m_Linked.LinkedDatabases.FirstOrDefault(e => Names(e, databaseId));
                if (entry != null)
                    entry.Filter = DifferenceFilterSet.ToEntries(differenceFilterSet);
            }
        }

        public void Remove(DatabaseId databaseId)
        {
            lock (m_Lock)
            {
                m_Linked.LinkedDatabases.RemoveAll(entry => Names(entry, databaseId));
            }
        }

        public void Reload()
        {
            lock (m_Lock)
            {
                m_Linked = m_Store.Load();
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
