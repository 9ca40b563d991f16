/*
 * Wraps another IDatabasesProvider and turns a SqlException or an InvalidOperationException thrown
 * while listing databases into an empty result and a logged warning. After the first such failure
 * it sets a flag. From then on, every call returns empty without calling the wrapped provider.
 * Other exception types pass through unchanged. Only exceptions thrown inside the wrapped
 * GetDatabases call are caught, so a wrapped provider that returns a lazy sequence would raise its
 * errors later, outside this try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal class ErrorHandlingAllDatabasesProvider : IDatabasesProvider
    {
        private readonly IDatabasesProvider m_DatabasesProvider;
        /// <summary>
        /// Once set, this stays true for the lifetime of the instance, and nothing in this class
        /// clears it.
        /// </summary>
        private bool m_IsMasterUnavailable;

        public ErrorHandlingAllDatabasesProvider(IDatabasesProvider databasesProvider)
        {
            if (databasesProvider == null)
            {
                throw new ArgumentNullException("databasesProvider");
            }
            m_DatabasesProvider = databasesProvider;
        }

        public IEnumerable<LinkableDatabaseModel> GetDatabases(DatabaseId databaseId)
        {
            // This shortcut skips the connection attempt on every call after a failure.
            if (m_IsMasterUnavailable)
            {
                return Enumerable.Empty<LinkableDatabaseModel>();
            }
            try
            {
                return m_DatabasesProvider.GetDatabases(databaseId);
            }
            catch (SqlException exception)
            {
                HandleErrorGettingDatabases(exception);
                return Enumerable.Empty<LinkableDatabaseModel>();
            }
            catch (InvalidOperationException exception)
            {
                HandleErrorGettingDatabases(exception);
                return Enumerable.Empty<LinkableDatabaseModel>();
            }
        }

        /// <summary>
        /// The flag is set before logging, so later calls stay short-circuited even if logging
        /// itself throws.
        /// </summary>
        private void HandleErrorGettingDatabases(Exception exception)
        {
            m_IsMasterUnavailable = true;
            var logger = LogManager.GetLogger<ErrorHandlingAllDatabasesProvider>();
            logger.Warn(exception, "Error getting databases");
        }
    }
}
