/*
 * Aggregate controller contract. It inherits nine interfaces, covering bound database and id
 * lookup, linking and unlinking, tab activation, showing views and get latest. On top of those it
 * adds commit message memory, source control folders, per-database menu visibility, explorer and
 * command prompt launching, singleton tabs and check-in.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI;

/// <summary>
/// Interfaces.IDatabaseLinkingService is written with a relative prefix and resolves to the
/// CommonUI.Interfaces namespace; an implementation must satisfy all nine bases.
/// </summary>
public interface IViewController : IBoundDatabaseGetter, IDatabaseViewController,
    ILinkedDatabaseDetailsGetter, ILinkManager, ICurrentDatabaseIdGetter, IMainWindowActivator, IShowViewController,
    Interfaces.IDatabaseLinkingService,
    INonDisposingGetLatestService
{
    /// <summary>
    /// Pairs with RememberCommitMessage, which takes the same ISrcCLocation, so messages are kept
    /// per location.
    /// </summary>
    IEnumerable<string> GetCommitMessagesForLocation(ISrcCLocation location);
    void CreateSourceControlFolder(string folderPath, string logMessage, IRepositoryBrowserProvider browserProvider);
    void NotifyCurrentDatabaseLoading();
    /// <summary>
    /// These three visibility checks each take a DatabaseId, so menu state is decided per database.
    /// </summary>
    bool IsHistoryMenuItemVisible(DatabaseId databaseId);
    bool IsExplorerMenuItemVisible(DatabaseId databaseId);
    bool IsCommandPromptMenuItemVisible(DatabaseId databaseId);
    void OpenExplorer(IDatabaseObjectCollection objectCollection);
    void OpenCommandPrompt(IDatabaseObjectCollection objectCollection);
    /// <summary>
    /// SetSingletonTab and ClearSingletonTab have the same signatures as on ITabSelector.
    /// </summary>
    void SetSingletonTab(Tab tab);
    void ClearSingletonTab();
    void RememberCommitMessage(ISrcCLocation location, string commitMessage);
    /// <summary>
    /// Takes an IToCommitChangeSet together with the log message for the check-in.
    /// </summary>
    void CheckInAndDisposeChangeSet(IToCommitChangeSet changeSet, string logMessage);
    bool IsLinkedWithGitLocal(DatabaseId databaseId);
}
