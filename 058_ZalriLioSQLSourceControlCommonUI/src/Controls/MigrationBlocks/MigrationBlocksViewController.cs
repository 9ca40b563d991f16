/*
 * Opens, edits, deletes and undoes migration scripts for the database currently bound in the host,
 * and lists the migrations in a bound database's folder workspaces. Most public actions first
 * resolve the bound database through m_BoundDatabaseGetter, throw InvalidOperationException when
 * there is none, and then resolve the live migrations folder from it. Creating and editing both
 * build a MigrationScriptEditorModel, pair it with a new MigrationScriptEditorController and
 * MigrationBlocksScriptEditor, and queue the query window on m_DelayedInvoker, so the window
 * appears after the call returns. Folder changes go through m_Controller, and other views learn of
 * them through messages sent on m_EventAggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.DiffBuilding.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationBlocksViewController : IMigrationsViewController
	{
        /// <summary>
        /// Queues work to run later; both query window creation and the refresh after a delete go
        /// through it.
        /// </summary>
        private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly IEventAggregator m_EventAggregator;
	    /// <summary>
	    /// Makes the create, remove and delete changes in the live migrations folder, and is passed
	    /// on to every editor controller built by CreateController.
	    /// </summary>
	    private readonly IMigrationBlocksLocalChangesController m_Controller;
	    private readonly IMigrationBlocksRegistrar m_MigrationBlocksRegistrar;
        private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;
        private readonly IQueryWindowManager m_QueryWindowManager;
	    private readonly IUIFactory m_UIFactory;
        private readonly IMainWindowActivator m_MainWindowActivator;
        private readonly ISocMigrationScriptFactory m_MigrationScriptFactory;
        private readonly IDependencyVerificationService m_DependencyVerificationService;
        private readonly Analytics.IUsageReporter m_UsageReporter;

        /// <summary>
        /// All eleven dependencies are required, and a null one throws ArgumentNullException naming
        /// its parameter.
        /// </summary>
        public MigrationBlocksViewController(IDelayedInvoker delayedInvoker, IBoundDatabaseGetter boundDatabaseGetter, IQueryWindowManager queryWindowManager,  IEventAggregator eventAggregator, IMigrationBlocksLocalChangesController controller, IMigrationBlocksRegistrar migrationBlocksRegistrar, IUIFactory uiFactory, IMainWindowActivator mainWindowActivator, ISocMigrationScriptFactory migrationScriptFactory, IDependencyVerificationService dependencyVerificationService, Analytics.IUsageReporter usageReporter)
        {
            if (delayedInvoker == null) throw new ArgumentNullException("delayedInvoker");
            if (boundDatabaseGetter == null) throw new ArgumentNullException("boundDatabaseGetter");
            if (queryWindowManager == null) throw new ArgumentNullException("queryWindowManager");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (controller == null) throw new ArgumentNullException("controller");
            if (migrationBlocksRegistrar == null) throw new ArgumentNullException("migrationBlocksRegistrar");
            if (uiFactory == null) throw new ArgumentNullException("uiFactory");
            if (mainWindowActivator == null) throw new ArgumentNullException("mainWindowActivator");
            if (migrationScriptFactory == null) throw new ArgumentNullException("migrationScriptFactory");
            if (dependencyVerificationService == null) throw new ArgumentNullException("dependencyVerificationService");
            if (usageReporter == null) throw new ArgumentNullException("usageReporter");

            m_DelayedInvoker = delayedInvoker;
            m_BoundDatabaseGetter = boundDatabaseGetter;
            m_QueryWindowManager = queryWindowManager;
            m_EventAggregator = eventAggregator;
            m_Controller = controller;
            m_MigrationBlocksRegistrar = migrationBlocksRegistrar;
            m_UIFactory = uiFactory;
            m_MainWindowActivator = mainWindowActivator;
            m_MigrationScriptFactory = migrationScriptFactory;
            m_DependencyVerificationService = dependencyVerificationService;
            m_UsageReporter = usageReporter;
        }

        /// <summary>
        /// Passes no object ids and a null change set, which the factory turns into a script
        /// holding only the data-changes header text.
        /// </summary>
        public void ShowNewBlankMigrationScriptWindow()
        {
            IBoundDatabase database;
            if(!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database))
                throw new InvalidOperationException("Must be able to get the current bound database to create a migration script");

            var migrationScript = m_MigrationScriptFactory.CreateScript(Enumerable.Empty<DatabaseObjectId>(), null, database);
            ShowNewMigrationScriptWindow(database, migrationScript);
        }

        /// <summary>
        /// Accepts only a ToCommitChangeSet; any other change set, or no bound database, throws
        /// InvalidOperationException, and null arguments throw ArgumentNullException.
        /// </summary>
        public void ShowNewMigrationScriptWindow(List<IDatabaseObjectIdDifference> chosenDifferences, IChangeSet changeSet)
        {
            if (changeSet == null) throw new ArgumentNullException("changeSet");
            if (chosenDifferences == null) throw new ArgumentNullException("chosenDifferences");
            if (!(changeSet is ToCommitChangeSet)) throw new InvalidOperationException("Only support viewing the augmented query window for a ToCommitChangeSet");
	        IBoundDatabase database;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database))
                throw new InvalidOperationException("Must be able to get the current bound database to create a migration script");

            // The chosen differences are selected on the change set before verification so that
            // the dependency check sees them; if ConfirmAllDependenciesIncluded returns false, no
            // window is opened.
            changeSet.SelectDifferences(chosenDifferences);
	        if (!m_DependencyVerificationService.ConfirmAllDependenciesIncluded(changeSet, database))
				return;

			// Reads the selection back from the change set rather than keeping the caller's list,
			// so the script covers whatever is selected after verification; object ids are
			// compared using the change set's case sensitivity.
			chosenDifferences = changeSet.GetSelectedSchemaDifferences().ToList();
	        var selectedObjectIds = new BasicObjectCollection(chosenDifferences, changeSet.DoCaseSensitiveComparison).ObjectIds;
	        var migrationScript = m_MigrationScriptFactory.CreateScript(selectedObjectIds, changeSet, database);
	        ShowNewMigrationScriptWindow(database, migrationScript);
        }

        private void ShowNewMigrationScriptWindow(IBoundDatabase database, SocMigrationScript migrationScript)
        {
            // New scripts always open in Create mode, which gives the new-file tab title and no
            // advice text.
            var model = new MigrationScriptEditorModel(GetMigrationsLiveFolder(database), migrationScript, MigrationEditorMode.Create);
            
            OpenMigrationScriptEditor(model, database);
        }

        /// <summary>
        /// Each editor window gets its own MigrationScriptEditorController and SqlScriptAnalyzer,
        /// while sharing m_Controller; model.IsCreate picks between the new-file and edit tab
        /// titles.
        /// </summary>
        private void OpenMigrationScriptEditor(MigrationScriptEditorModel model, IBoundDatabase database)
        {
            var controller = CreateController(model);
            var migrationBlocksScriptEditor = new MigrationBlocksScriptEditor(model, m_QueryWindowManager, m_EventAggregator, m_MainWindowActivator, controller, m_UsageReporter);
            var newTabTitle = model.IsCreate ? ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings.UiStrings.MigrationsQueryEditorTabTitle_NewFile : ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings.UiStrings.MigrationsQueryEditorTabTitle_Edit;
            CreateDecoratedQueryWindowOnUIThread(migrationBlocksScriptEditor, model.MigrationScript, database.DatabaseConnection, newTabTitle);
        }

	    private MigrationScriptEditorController CreateController(MigrationScriptEditorModel model)
	    {
			var scriptAnalyzer = new SqlScriptAnalyzer(m_UsageReporter);
			return new MigrationScriptEditorController(m_Controller, model, scriptAnalyzer);
        }

        /// <summary>
        /// BeginInvoke queues the window creation, so callers return before the window exists;
        /// migrationScript.Content is read when the queued action runs, not when it is queued.
        /// </summary>
        private void CreateDecoratedQueryWindowOnUIThread(MigrationBlocksScriptEditor migrationBlocksScriptEditor, SocMigrationScript migrationScript, IDatabaseConnection dbConnection, string newTabTitle)
        {
            m_DelayedInvoker.BeginInvoke(() => m_QueryWindowManager.CreateDecoratedQueryWindow(migrationBlocksScriptEditor, migrationScript.Content, dbConnection, newTabTitle)); 
        }

        /// <summary>
        /// Only a MigrationBlocksDifference is accepted, and any other IDifference fails the cast
        /// with InvalidCastException. A script that exists only locally is removed without asking;
        /// for other change types the user is asked first, and declining returns before the bound
        /// database is looked up.
        /// </summary>
        public void UndoChangeToMigrationScript(IDifference difference)
        {
            var migrationScript = ((MigrationBlocksDifference) difference).Migration;
            if (difference.ChangeType != ChangeType.ExistsLocallyOnly && !m_UIFactory.UserWantsToUndoMigrationsChange(migrationScript.Name))
                return;

            IBoundDatabase boundDatabase;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out boundDatabase))
                throw new InvalidOperationException("Must have a bound database");

            // The message is sent straight away on the calling thread, unlike the delete path,
            // which queues its messages.
            m_Controller.RemoveMigrationsChangeFromFolder(GetMigrationsLiveFolder(boundDatabase), new[] { migrationScript });
            m_EventAggregator.SendMessage<MigrationScriptsAddedOrRemoved>();
        }

        /// <summary>
        /// Reads migrations from the root of the transient workspace of the bound database's linked
        /// folder; the workspaces object is disposed when the using block ends.
        /// </summary>
        public IEnumerable<SocMigrationScript> GetAllMigrations(IBoundDatabase boundDatabase)
        {
            IWorkspaces workspaces;
            SourceControlRevision revision;
            using (workspaces = boundDatabase.LinkedDatabase.GetDatabaseFolderWorkspaces(new SilentCancellableOperationStatus(), out revision))
            {
                var workspace = new DirectoryInfoWrapper(workspaces.Transient.RootPath);
                return m_MigrationBlocksRegistrar.GetMigrationsFromScriptsFolder(workspace);
            }
        }

        /// <summary>
        /// Keeps both the local script to change and the committed remote script; the editor
        /// controller later hands both to EditMigrationScript.
        /// </summary>
        public void EditMigrationScriptAfterCommit(SocMigrationScript migrationToEdit, SocMigrationScript remoteMigrationScript)
        {
            IBoundDatabase database;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database))
                throw new InvalidOperationException("Must be able to get the current bound database to edit a migration script");

            var model = MigrationScriptEditorModel.CreateEditAfterCommitModel(GetMigrationsLiveFolder(database), migrationToEdit, remoteMigrationScript);
            OpenMigrationScriptEditor(model, database);
        }

        /// <summary>
        /// Opens the script in EditBeforeCommit mode, so a saved change replaces the uncommitted
        /// file rather than editing a committed one.
        /// </summary>
        public void EditMigrationScriptBeforeCommit(SocMigrationScript migrationToEdit)
        {
            IBoundDatabase database;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database))
                throw new InvalidOperationException("Must be able to get the current bound database to edit a migration script");

            var model = new MigrationScriptEditorModel(GetMigrationsLiveFolder(database), migrationToEdit, MigrationEditorMode.EditBeforeCommit);
            OpenMigrationScriptEditor(model, database);
        }

        /// <summary>
        /// The delete runs at once on the calling thread, while the messages and the tab switch are
        /// queued.
        /// </summary>
        public void DeleteMigrationScript(SocMigrationScript migrationToDelete)
        {
            IBoundDatabase database;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database))
                throw new InvalidOperationException("Must be able to get the current bound database to delete a migration script");

            m_Controller.DeleteMigrationScript(migrationToDelete, GetMigrationsLiveFolder(database));
            GoToCommitTab();
        }

        /// <summary>
        /// Order inside the queued action: announce that the script list changed, send
        /// DatabaseContextChangedEvent to refresh the commit view, then activate the Commit tab.
        /// </summary>
        private void GoToCommitTab()
	    {
		    m_DelayedInvoker.BeginInvoke(() =>
		    {
				m_EventAggregator.SendMessage<MigrationScriptsAddedOrRemoved>();
			    RefreshCommitTab();
				m_MainWindowActivator.ActivateTab(Tab.Commit);
			});
		}

        /// <summary>
        /// Asks the bound database for its live migrations folder on every call, with a new
        /// SilentCancellableOperationStatus, and wraps the folder path; nothing is cached.
        /// </summary>
        private static IDirectoryInfoWrapper GetMigrationsLiveFolder(IBoundDatabase database)
        {
            return new DirectoryInfoWrapper(database.GetMigrationsLiveFolder(new SilentCancellableOperationStatus()).FolderPath);
        }

        private void RefreshCommitTab()
        {
            m_EventAggregator.SendMessage<DatabaseContextChangedEvent>();
        }
	}
}
