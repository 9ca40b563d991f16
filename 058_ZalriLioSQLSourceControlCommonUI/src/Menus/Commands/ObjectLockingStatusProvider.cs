/*
 * Decides whether object locking can be set up, or is already installed, for the current database
 * context. Both public methods first pass through CanUseObjectLocking. That gate requires the
 * EnableObjectLocking option, a database connection that can be obtained, that connection being
 * online, and the database not being Azure. Only after the gate passes does either method run the
 * installed query. CanSetupInCurrentContext returns its negation and IsInstalledForCurrentContext
 * returns it directly. For one query result, at most one of the two methods returns true, and both
 * return false when the gate fails.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class ObjectLockingStatusProvider : IObjectLockingStatusProvider
    {
        private readonly IEngineOptions m_EngineOptions;
        private readonly ILockingInstalledQuery m_IsInstalledQuery;
        private readonly IDatabaseConnectionProvider m_DatabaseConnectionProvider;

        public ObjectLockingStatusProvider(IEngineOptions engineOptions, ILockingInstalledQuery isInstalledQuery, 
            IDatabaseConnectionProvider databaseConnectionProvider)
        {
            if (engineOptions == null) throw new ArgumentNullException("engineOptions");
            if (isInstalledQuery == null) throw new ArgumentNullException("isInstalledQuery");
            if (databaseConnectionProvider == null) throw new ArgumentNullException("databaseConnectionProvider");

            m_EngineOptions = engineOptions;
            m_IsInstalledQuery = isInstalledQuery;
            m_DatabaseConnectionProvider = databaseConnectionProvider;
        }

        public bool CanSetupInCurrentContext()
        {
            if (CanUseObjectLocking())
            {
                // Setup is offered only where locking is usable but not yet installed.
                return !m_IsInstalledQuery.Execute();
            }
            return false;
        }

        public bool IsInstalledForCurrentContext()
        {
            if (CanUseObjectLocking())
            {
                return m_IsInstalledQuery.Execute();
            }
            return false;
        }

        private bool CanUseObjectLocking()
        {
            if (!m_EngineOptions.EnableObjectLocking)
            {
                return false;
            }
            // With no obtainable connection there is nothing to check, so locking is treated as
            // unavailable.
            if (!m_DatabaseConnectionProvider.TryGetDatabaseConnection(out var databaseConnection))
            {
                return false;
            }
            if (!databaseConnection.IsOnline)
            {
                return false;
            }
            // Azure databases are excluded even when they are online.
            if (databaseConnection.IsAzure)
            {
                return false;
            }

            return true;
        }
    }
}
