using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization;

/// <summary>
/// The add-in's dialogs, shown over the window stack (written from the callers: the confirmation
/// form for deleting a migration script, and the shared progress dialog as the RGE view controller
/// runs it).
/// </summary>
internal sealed class UIFactory : IUIFactory
{
    private readonly WindowStack m_WindowStack;

    public UIFactory(WindowStack windowStack)
    {
        if (windowStack == null) throw new ArgumentNullException(nameof(windowStack));

        m_WindowStack = windowStack;
    }

    public bool UserWantsToUndoMigrationsChange(string descriptionOfMigrationToDelete)
    {
        using (var form = new DeleteMigrationScriptForm(descriptionOfMigrationToDelete))
        {
            return m_WindowStack.ShowDialog(form) == DialogResult.OK;
        }
    }

    public DialogResult WindowStackShowDialog(Form form) => m_WindowStack.ShowDialog(form);

    public T WindowStackGetBlockingWithParent<T>(Func<IWin32Window, T> actionWithParent) =>
        m_WindowStack.GetBlockingWithParent(actionWithParent);

    /// <summary>
    /// The result is Abort when a task failed, whatever the dialog returned; the failure is logged
    /// with the caller's message.
    /// </summary>
    public DialogResult RunTasksWithUI(IList<ProgressTask> tasks, string titleRunning,
        string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted,
        string errorLogMessage, Icon productIcon, ILogger logger, UIOptions uiOptions,
        LinkActionRouter linkActionRouter)
    {
        Exception workerException = null;
        using (var progressDialog = new ProgressDialogEx())
        {
            progressDialog.Icon = productIcon;
            progressDialog.TitleRunning = titleRunning;
            progressDialog.TitleSuccess = titleSuccess;
            progressDialog.TitleCancelling = titleCancelling;
            progressDialog.TitleCancelled = titleCancelled;
            progressDialog.TitleAborted = titleAborted;
            progressDialog.HideMinimizeButton = true;
            progressDialog.AutoQuitDialogBox = true;
            progressDialog.MinTimeBeforeDialogIsShown = 0;
            progressDialog.WorkerThreadExceptionEvent += (sender, e) =>
            {
                workerException = e.WorkerException;
                logger.Error(e.WorkerException, errorLogMessage);
            };
            progressDialog.SetTasks(tasks);

            var result = progressDialog.RunTasks();
            return workerException != null ? DialogResult.Abort : result;
        }
    }
}
