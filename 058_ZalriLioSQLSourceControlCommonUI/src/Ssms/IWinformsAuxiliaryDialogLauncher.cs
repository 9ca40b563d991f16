/*
 * Launches WinForms dialogs for history, filtering, data configuration and revert. The ObjectType
 * alias makes that name mean ZalriLio.DalbeBex.Engine.ObjectType in this file.
 */
using System.Collections.Generic;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

internal interface IWinformsAuxiliaryDialogLauncher
{
    /// <summary>
    /// Shows history for an object collection plus custom script paths; unlike the next overload it
    /// takes a HistoryType and returns nothing.
    /// </summary>
    void ShowHistory(IDatabaseObjectCollection objectCollection, IEnumerable<string> customScriptPaths, HistoryType historyType);

    // Try to show the history and returns the selected version.
    bool ShowHistory(IDatabaseConnection databaseConnection, out SourceControlRevision revision, out string comment);

    void ShowConfigureFilteringWindow(
        IEnumerable<ObjectType> containedObjectTypes);

    /// <summary>
    /// Takes object ids, where the filtering window above takes object types.
    /// </summary>
    void ShowConfigureDataWindow(
        IEnumerable<DatabaseObjectId> selectedDatabaseObjectIdSet);

    void ShowRevertWindow(IDatabaseObjectCollection objectCollection);
}
