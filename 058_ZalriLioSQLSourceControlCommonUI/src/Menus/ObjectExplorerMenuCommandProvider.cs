/*
 * Builds the full set of Object Explorer context-menu commands and registers each one with the
 * event aggregator so it can receive license change events. GetCommands turns the lazily yielded
 * sequence from CreateCommands into a list first, so each command instance is created once,
 * registered, and then returned as that same instance. Commands come out in sequence order:
 * top-level items first, then the three locking commands only when object locking is enabled in
 * the engine options, then the sub-items. The locking commands share one status provider and one
 * locked-object query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;

// ReSharper disable ImplicitlyCapturedClosure

namespace ZalriLio.SQLSourceControl.CommonUI.Menus
{
    internal class ObjectExplorerMenuCommandProvider : IObjectExplorerMenuCommandProvider
    {
        private readonly IViewController m_ViewController;
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;
        private readonly IEngineOptions m_EngineOptions;
        private readonly IServerConnectionStringProvider m_ServerConnectionStringProvider;
        private readonly IEventAggregator m_EventAggregator;
        private readonly IQueryCache m_Cache;
        private readonly IDatabaseConnectionProvider m_DatabaseConnectionProvider;

        public ObjectExplorerMenuCommandProvider(IViewController viewController, IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher, IEngineOptions engineOptions, IServerConnectionStringProvider serverConnectionStringProvider, IEventAggregator eventAggregator, IQueryCache cache, IDatabaseConnectionProvider databaseConnectionProvider)
        {
            if (viewController == null) throw new ArgumentNullException("viewController");
            if (winformsAuxiliaryDialogLauncher == null) throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");
            if (engineOptions == null) throw new ArgumentNullException("engineOptions");
            if (serverConnectionStringProvider == null) throw new ArgumentNullException("serverConnectionStringProvider");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (cache == null) throw new ArgumentNullException("cache");
            if (databaseConnectionProvider == null) throw new ArgumentNullException("databaseConnectionProvider");

            m_ViewController = viewController;
            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
            m_EngineOptions = engineOptions;
            m_ServerConnectionStringProvider = serverConnectionStringProvider;
            m_EventAggregator = eventAggregator;
            m_Cache = cache;
            m_DatabaseConnectionProvider = databaseConnectionProvider;
        }

        public IEnumerable<IMenuCommand> GetCommands()
        {
            // ToList is needed because enumerating the iterator again in Cast would rerun
            // CreateCommands. That would return fresh commands that were never registered as
            // listeners, so they would stay unlicensed.
            var commands = CreateCommands().ToList();
            // Registering each command lets its OnNext update the license flag when the aggregator
            // delivers a LicenseChangedEvent.
            commands.ForEach(m_EventAggregator.AddListener);
            return commands.Cast<IMenuCommand>();
        }

        /// <summary>
        /// Yields six top-level commands, then three locking commands when locking is enabled, then
        /// four sub-items, for a total of 10 or 13 commands.
        /// </summary>
        private IEnumerable<LicenseObeyingMenuCommand> CreateCommands()
        {
            yield return new CommitChangesMenuCommand(m_ViewController){Level = MenuLevel.TopItem};
            yield return new GetLatestChangesMenuCommand(m_ViewController){Level = MenuLevel.TopItem};
            yield return new ShowHistoryMenuCommand(m_ViewController, m_WinformsAuxiliaryDialogLauncher){Level = MenuLevel.TopItem};
            yield return new OpenExplorerMenuCommand(m_ViewController){Level = MenuLevel.TopItem};
            yield return new OpenCommandPromptMenuCommand(m_ViewController){Level = MenuLevel.TopItem};
            yield return new LinkDatabaseMenuCommand(m_ViewController){Level = MenuLevel.TopItem};

            // The option is read when the sequence is enumerated, so its value at GetCommands time
            // decides whether the lock, unlock and set-up commands appear.
            if (m_EngineOptions.EnableObjectLocking)
            {
                // These collaborators are built once per enumeration and shared. The lock and
                // unlock commands use the same status provider and ObjectLockedQuery instance, and
                // the set-up command uses the same status provider.
                var lockingQuery = new LockingInstalledQuery(m_ServerConnectionStringProvider);
                var lockingMenuCommand = new ObjectLockingStatusProvider(m_EngineOptions, lockingQuery, m_DatabaseConnectionProvider);
                var lockCommand = new LockObjectCommand(m_ServerConnectionStringProvider, m_Cache);
                var unlockCommand = new UnlockObjectCommand(m_ServerConnectionStringProvider, m_Cache);
                var objectLockingQuery = new ObjectLockedQuery(m_ServerConnectionStringProvider);
                yield return new LockItemMenuCommand(lockingMenuCommand, lockCommand, objectLockingQuery, m_EventAggregator) { Level = MenuLevel.TopItem };
                yield return new UnlockItemMenuCommand(lockingMenuCommand, unlockCommand, objectLockingQuery, m_EventAggregator) { Level = MenuLevel.TopItem };
                yield return new SetUpLockingMenuCommand(lockingMenuCommand, m_ViewController) { Level = MenuLevel.TopItem };

            }
            // The sub-items follow the locking block whatever the option is, so they always close
            // the list.
            yield return new RevertChangesMenuCommand(m_WinformsAuxiliaryDialogLauncher){Level = MenuLevel.SubItem};
            yield return new ConfigureStaticDataMenuCommand(m_WinformsAuxiliaryDialogLauncher){Level = MenuLevel.SubItem};
            yield return new ConfigureFilteringMenuCommand(m_WinformsAuxiliaryDialogLauncher){Level = MenuLevel.SubItem};
            yield return new UnlinkDatabaseMenuCommand(m_ViewController){Level = MenuLevel.SubItem};
        }
    }
}
