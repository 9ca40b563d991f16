/*
 * UI factory: a yes or no prompt for undoing a migration change, window-stack dialog helpers, and
 * RunTasksWithUI. RunTasksWithUI runs a list of ProgressTask items with titles, an icon, a logger,
 * UI options and a link router, and returns a DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization;

public interface IUIFactory
{
    bool UserWantsToUndoMigrationsChange(string descriptionOfMigrationToDelete);
    /// <summary>
    /// Same signature as IWindowStack.ShowDialog.
    /// </summary>
    DialogResult WindowStackShowDialog(Form form);
    /// <summary>
    /// Same signature as IWindowStack.GetBlockingWithParent.
    /// </summary>
    T WindowStackGetBlockingWithParent<T>(Func<IWin32Window, T> actionWithParent);

    /// <summary>
    /// Titles follow the running, success, cancelling, cancelled, aborted order used by
    /// IUiTaskRunner; all are strings, so a swap compiles silently.
    /// </summary>
    DialogResult RunTasksWithUI(IList<ProgressTask> tasks, string titleRunning,
        string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted,
        string errorLogMessage, Icon productIcon, ILogger logger, UIOptions uiOptions,
        LinkActionRouter linkActionRouter);
}
