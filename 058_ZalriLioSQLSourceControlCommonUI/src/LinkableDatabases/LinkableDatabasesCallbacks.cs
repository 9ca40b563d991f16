/*
 * Supplies the databases the user may link. It asks the current-server provider for a server-level
 * DatabaseId and returns an empty sequence if there is none. Otherwise it lists that server's
 * databases through the databases provider and passes the result through each filter in the order
 * the filters were given. The filters are applied to whatever sequence the provider returns, so
 * their laziness is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal sealed class LinkableDatabasesCallbacks : ILinkableDatabasesService
    {
        private readonly ICurrentServerDatabaseIdProvider m_ServerDatabaseIdProvider;
        private readonly IDatabasesProvider m_DatabasesProvider;
        /// <summary>
        /// The filters come from a params argument. Passing no filters gives an empty array, and
        /// the list comes back unfiltered.
        /// </summary>
        private readonly IDatabaseFilter[] m_Filters;

        public LinkableDatabasesCallbacks(
            ICurrentServerDatabaseIdProvider serverDatabaseIdProvider, 
            IDatabasesProvider databasesProvider, 
            params IDatabaseFilter[] filters)
        {
            if (serverDatabaseIdProvider == null)
            {
                throw new ArgumentNullException("serverDatabaseIdProvider");
            }
            if (databasesProvider == null)
            {
                throw new ArgumentNullException("databasesProvider");
            }
            m_ServerDatabaseIdProvider = serverDatabaseIdProvider;
            m_DatabasesProvider = databasesProvider;
            m_Filters = filters;
        }

        public IEnumerable<LinkableDatabaseModel> GetLinkableDatabases()
        {
            var databaseId = m_ServerDatabaseIdProvider.GetServerDatabaseId();
            // A null id means no server node is selected, so nothing is listed.
            if (databaseId == null)
            {
                return Enumerable.Empty<LinkableDatabaseModel>();
            }
            var databases = m_DatabasesProvider.GetDatabases(databaseId);
            // Aggregate seeds with the provider's list and feeds each filter the previous filter's
            // output. With filters [A, B], the result is B.Apply(A.Apply(databases)).
            return m_Filters.Aggregate(databases, (current, filter) => filter.Apply(current));
        }
    }
}
