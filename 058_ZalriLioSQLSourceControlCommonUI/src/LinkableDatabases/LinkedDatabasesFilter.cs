/*
 * Removes from a list of candidate databases those that the linked-database store already reports
 * as linked. It rebuilds a DatabaseId from each model's connection string, server name and
 * database name, then asks the store. The filter uses Where, so the store is queried each time the
 * result is enumerated, not when Apply is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal sealed class LinkedDatabasesFilter : IDatabaseFilter
    {
        private readonly ILinkedDatabaseStore m_LinkedDatabaseStore;

        public LinkedDatabasesFilter(ILinkedDatabaseStore linkedDatabaseStore)
        {
            if (linkedDatabaseStore == null)
            {
                throw new ArgumentNullException("linkedDatabaseStore");
            }
            m_LinkedDatabaseStore = linkedDatabaseStore;
        }

        public IEnumerable<LinkableDatabaseModel> Apply(IEnumerable<LinkableDatabaseModel> databases)
        {
            return databases.Where(IsNotLinked);
        }

        private bool IsNotLinked(LinkableDatabaseModel database)
        {
            // Only the database name is specific to this entry. The connection string and server
            // name are whatever the model carries.
            var databaseId = new DatabaseId(database.ConnectionString, database.ServerName, database.DatabaseName);
            return !m_LinkedDatabaseStore.IsLinked(databaseId);
        }
    }
}
