/*
 * Builds the task controllers from one fixed set of services injected at construction. The
 * constructor rejects a null for any of its eight services and keeps them, so every controller
 * built later shares the same service instances. Each Create method returns a new controller on
 * every call. The commit path also builds a fresh CommitEngine for its controller to wrap. The
 * migrations path combines the shared services with a view controller supplied by the caller.
 */
using System;
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;
using ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	sealed class TaskControllerFactory : ITaskControllerFactory
	{
		private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;
		private readonly INotifyUserCallbacks m_NotifyUserCallbacks;
		private readonly IConflictResolutionStoreFactory m_ConflictResolutionStoreFactory;
		private readonly IChangeSetMapper m_ChangeSetMapper;
		private readonly IDelayedInvoker m_DelayedInvoker;
		private readonly ICurrentLinkedDatabaseDetailsGetter m_CurrentLinkedDatabaseDetailsGetter;
        private readonly IAuxiliaryDialogLauncher m_AuxiliaryDialogLauncher;
        private readonly IComparisonOptionsService m_CompareOptionsService;

		public TaskControllerFactory(
			[NotNull] IBoundDatabaseGetter boundDatabaseGetter, 
			[NotNull] INotifyUserCallbacks notifyUserCallbacks, 
			[NotNull] IConflictResolutionStoreFactory conflictResolutionStoreFactory, 
			[NotNull] IChangeSetMapper changeSetMapper,
			[NotNull] IDelayedInvoker delayedInvoker,
			[NotNull] ICurrentLinkedDatabaseDetailsGetter currentLinkedDatabaseDetailsGetter,
            [NotNull] IAuxiliaryDialogLauncher auxiliaryDialogLauncher,
            [NotNull] IComparisonOptionsService compareOptionsService
			)
		{
			// The checks run in parameter order, so the exception names the first null argument.
			// The NotNull annotations alone do not stop a null at run time.
			if (boundDatabaseGetter == null) throw new ArgumentNullException("boundDatabaseGetter");
			if (notifyUserCallbacks == null) throw new ArgumentNullException("notifyUserCallbacks");
			if (conflictResolutionStoreFactory == null) throw new ArgumentNullException("conflictResolutionStoreFactory");
			if (changeSetMapper == null) throw new ArgumentNullException("changeSetMapper");
			if (delayedInvoker == null) throw new ArgumentNullException("delayedInvoker");
			if (currentLinkedDatabaseDetailsGetter == null) throw new ArgumentNullException("currentLinkedDatabaseDetailsGetter");
            if (auxiliaryDialogLauncher == null) throw new ArgumentNullException("auxiliaryDialogLauncher");
		    if (compareOptionsService == null) throw new ArgumentNullException("compareOptionsService");

		    m_BoundDatabaseGetter = boundDatabaseGetter;
			m_NotifyUserCallbacks = notifyUserCallbacks;
			m_ConflictResolutionStoreFactory = conflictResolutionStoreFactory;
			m_ChangeSetMapper = changeSetMapper;
			m_DelayedInvoker = delayedInvoker;
			m_CurrentLinkedDatabaseDetailsGetter = currentLinkedDatabaseDetailsGetter;
            m_AuxiliaryDialogLauncher = auxiliaryDialogLauncher;
            m_CompareOptionsService = compareOptionsService;
		}

		public ChangesTaskController CreateCommitTaskController()
		{
			// A new engine per call means two commit controllers never share engine state. The
			// bound database getter goes to the controller, not to the engine.
			var commitEngine = new CommitEngine(m_NotifyUserCallbacks, m_ConflictResolutionStoreFactory, m_ChangeSetMapper);
			return new ChangesTaskController(commitEngine, m_BoundDatabaseGetter);
		}

		public SetupTaskController CreateSetupTaskController()
		{
		    return new SetupTaskController(m_CurrentLinkedDatabaseDetailsGetter, m_AuxiliaryDialogLauncher, m_DelayedInvoker, m_CompareOptionsService, m_BoundDatabaseGetter);
		}

		public MigrationsTaskController CreateMigrationsTaskController(IMigrationsViewController migrationsViewController)
		{
			// Unlike the stored services, the view controller comes from each caller. Different
			// migrations controllers can therefore share the mapper and callbacks while each
			// drives its own view.
			return new MigrationsTaskController(migrationsViewController, m_ChangeSetMapper, m_NotifyUserCallbacks);
		}
	}
}
