/*
 * Runs a task behind a progress dialog and returns once it ends. The caller passes a factory that
 * gets a progress reporter and a cancellation token and starts the task. One overload returns the
 * task's result. The parent defaults to a zero handle, and an optional setting controls closing on
 * completion.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Progress
{
    public interface IProgressDialogRunner
    {
        TResult RunProgressDialog<TResult>(
            Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task<TResult>> createTask,
            IntPtr hwndParent = new IntPtr(), ISetting<bool> closeOnCompletion = null);

        void RunProgressDialog(
            Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task> createTask,
            IntPtr hwndParent = new IntPtr(),
            ISetting<bool> closeOnCompletion = null);
    }
}
