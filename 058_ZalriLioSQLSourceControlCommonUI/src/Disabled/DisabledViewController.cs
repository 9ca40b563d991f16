/*
 * A single object that stands in for the view, linking, history, tab and get-latest interfaces in
 * a disabled state. Queries about the bound, linked or current database, the active user and
 * connection are forwarded to a DisabledDatabaseViewController created per instance. Two members
 * answer directly: the current database id is reported as absent, and commit message history is
 * empty. Every other command, dialog, menu-visibility check and tab operation throws
 * InvalidOperationException. Callers can therefore rely only on the forwarded queries,
 * TryGetCurrentDatabaseId and GetCommitMessagesForLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.CommonUI.Disabled
{
    class DisabledViewController : IBoundDatabaseGetter, Engine.Diff.Interfaces.IDatabaseViewController, ILinkedDatabaseDetailsGetter, ILinkManager, ICurrentDatabaseIdGetter, IMainWindowActivator, IShowViewController, IViewController, IDatabaseLinkingService, INonDisposingGetLatestService, IWinformsAuxiliaryDialogLauncher
    {
        /// <summary>
        /// Created once in the constructor and never replaced. All forwarded queries go through it.
        /// </summary>
        private readonly DisabledDatabaseViewController m_DisabledDatabaseViewController;

        public DisabledViewController(IView view)
        {
            m_DisabledDatabaseViewController = new DisabledDatabaseViewController();
        }

        /// <summary>
        /// The selection check and the Try lookups below pass straight through to the inner
        /// controller.
        /// </summary>
        public bool DatabaseIsSelected(IDatabaseConnection databaseConnection) => m_DisabledDatabaseViewController.DatabaseIsSelected(databaseConnection);

        /// <summary>
        /// Reports no current database: the out value is null and the result is false. This is not
        /// forwarded.
        /// </summary>
        public bool TryGetCurrentDatabaseId(out DatabaseId databaseId)
        {
            databaseId = null;
            return false;
        }

        public bool TryGetActiveUser(out string activeUser) => m_DisabledDatabaseViewController.TryGetActiveUser(out activeUser);

        public bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase) => m_DisabledDatabaseViewController.TryGetLinkedDatabase(databaseId, out linkedDatabase);

        public bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase) => m_DisabledDatabaseViewController.TryGetCurrentLinkedDatabase(out linkedDatabase);

        public bool TryGetCurrentBoundDatabase(out IBoundDatabase boundDatabase) => m_DisabledDatabaseViewController.TryGetCurrentBoundDatabase(out boundDatabase);

        public IBoundDatabase GetBoundDatabase() => m_DisabledDatabaseViewController.GetBoundDatabase();

        /// <summary>
        /// Returns an empty, non-null sequence, so a caller that enumerates it gets nothing instead
        /// of an exception.
        /// </summary>
        public IEnumerable<string> GetCommitMessagesForLocation(ISrcCLocation location)
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Linking, unlinking and folder creation all throw, so no link state changes through this
        /// controller.
        /// </summary>
        public void LaunchLinkDialogForCurrentDatabase(SrcCSystem selectedVcsSystem)
        {
            throw new InvalidOperationException();
        }

        public bool LinkDatabaseToSourceControl(IDatabaseLinkingDetails databaseLinkingDetails)
        {
            throw new InvalidOperationException();
        }
        public void CreateSourceControlFolder(string folderPath, string logMessage, IRepositoryBrowserProvider browserProvider)
        {
            throw new InvalidOperationException();
        }

        public void NotifyCurrentDatabaseLoading()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Throws before using changeSet, so the change set is neither committed nor disposed here
        /// and stays the caller's to dispose.
        /// </summary>
        public void CheckInAndDisposeChangeSet(IToCommitChangeSet changeSet, string logMessage)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Retrieval throws before any dependency callback is invoked.
        /// </summary>
        public void RetrieveChangeSet(ToRetrieveChangeSet changeSet, IDependencyCallBacks dependencyCallBacks)
        {
            throw new InvalidOperationException();
        }

        public void UnLinkDatabaseFromSourceControl(IMigrationsLinkedDatabaseDetails databaseId)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Each window-opening method throws. None of them shows a UI.
        /// </summary>
        public void ShowCommitChanges(IDatabaseObjectCollection objectCollection)
        {
            throw new InvalidOperationException();
        }

        public void ShowRetrieveChanges(IDatabaseObjectCollection objectCollection)
        {
            throw new InvalidOperationException();
        }

        public void ShowRevertWindow(IDatabaseObjectCollection objectCollection)
        {
            throw new InvalidOperationException();
        }

        public void ShowConfigureDataWindow(IEnumerable<DatabaseObjectId> selectedDatabaseObjectIdSet)
        {
            throw new InvalidOperationException();
        }

        public void ShowConfigureFilteringWindow(IEnumerable<ObjectType> containedObjectTypes)
        {
            throw new InvalidOperationException();
        }

        public void ShowHistory(IDatabaseObjectCollection objectCollection, IEnumerable<string> customScriptPaths, HistoryType historyType)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// This overload throws too, so its out values are never assigned for the caller to read.
        /// </summary>
        public bool ShowHistory(IDatabaseConnection databaseConnection, out SourceControlRevision revision, out string comment)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// These visibility checks throw instead of returning false, so menu code must not query
        /// them on this controller.
        /// </summary>
        public bool IsHistoryMenuItemVisible(DatabaseId databaseId)
        {
            throw new InvalidOperationException();
        }

        public bool IsExplorerMenuItemVisible(DatabaseId databaseId)
        {
            throw new InvalidOperationException();
        }

        public bool IsCommandPromptMenuItemVisible(DatabaseId databaseId)
        {
            throw new InvalidOperationException();
        }

        public void OpenExplorer(IDatabaseObjectCollection objectCollection)
        {
            throw new InvalidOperationException();
        }

        public void OpenCommandPrompt(IDatabaseObjectCollection objectCollection)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Forwarded, like the other connection and database lookups.
        /// </summary>
        public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection) => m_DisabledDatabaseViewController.TryGetCurrentDatabaseConnection(out databaseConnection);

        /// <summary>
        /// Tab activation and the singleton-tab methods throw, so no tab state is kept.
        /// </summary>
        public void ActivateTab(Tab tab)
        {
            throw new InvalidOperationException();
        }

        public void ShowCommitChanges(IDatabaseConnection databaseConnection)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Both toast methods throw, whether the commit succeeded or failed.
        /// </summary>
        public void ShowCommitCompleteToast(IDatabaseConnection connection)
        {
            throw new InvalidOperationException();
        }

        public void ShowCommitFailedToast(IDatabaseConnection connection)
        {
            throw new InvalidOperationException();
        }

        public void SetSingletonTab(Tab tab)
        {
            throw new InvalidOperationException();
        }

        public void ClearSingletonTab()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Saving a message throws, while reading messages returns an empty sequence, so nothing
        /// saved can ever be read back.
        /// </summary>
        public void RememberCommitMessage(ISrcCLocation location, string commitMessage)
        {
            throw new InvalidOperationException();
        }

        public void ShowObjectLocking()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Throws instead of returning false for any database id.
        /// </summary>
        public bool IsLinkedWithGitLocal(DatabaseId databaseId)
        {
            throw new InvalidOperationException();
        }
    }
}
