/*
 * Runs an asynchronous operation behind a modal progress dialog and returns its result. The view
 * model is built from the operation factory and a callback that closes the dialog. The dialog is
 * shown unless close-on-completion is on and the operation has already finished. Afterwards the
 * view model's close-on-completion choice is saved to the setting; the non-generic overload calls
 * the generic one by wrapping its task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Progress.View;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Progress;

namespace ZalriLio.SqlServer.SharedGUI.Services.Progress
{
    public class ProgressDialogRunner : IProgressDialogRunner
    {
        readonly IMessageBoxPresenterService m_MessagePresenter;
        readonly IWindowLauncherService m_WindowLauncher;

        public ProgressDialogRunner(
            IMessageBoxPresenterService messagePresenter,
            IWindowLauncherService windowLauncher)
        {
            m_MessagePresenter = messagePresenter;
            m_WindowLauncher = windowLauncher;
        }

        public TResult RunProgressDialog<TResult>(Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task<TResult>> createTask, IntPtr hwndParent = default(IntPtr), Utils.Settings.ISetting<bool> closeOnCompletion = null)
        {
            var dialog = new ProgressDialog();
            // A null setting and a false value both give false.
            var closeDialog = closeOnCompletion?.Value == true;
            var viewModel = ProgressDialogViewModel<TResult>.CreateAndRun(closeDialog, m_MessagePresenter, createTask, () => dialog.Close());
            dialog.DataContext = viewModel;
            var opTask = viewModel.SetTaskAwaitable;
            if (!closeDialog || !opTask.IsCompleted)
            {
                m_WindowLauncher.ShowDialog(dialog, hwndParent);
            }
            if (closeOnCompletion != null)
            {
                closeOnCompletion.Value = viewModel.CloseOnCompletion;
            }
            // Task.Result waits for the operation if it is still running and throws
            // AggregateException if it faulted.
            return opTask.Result;
        }

        public void RunProgressDialog(Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task> createTask, IntPtr hwndParent = new IntPtr(), ZalriLio.SqlServer.SharedGUI.Utils.Settings.ISetting<bool> closeOnCompletion = null)
        {
            RunProgressDialog(
                (progress, cancel) => AddReturnValue(createTask(progress, cancel)),
                hwndParent,
                closeOnCompletion
            );
        }

        /// <summary>
        /// Awaiting the task rethrows its failure; the placeholder object exists only to fill the
        /// generic overload's TResult.
        /// </summary>
        static async Task<object> AddReturnValue(Task bar)
        {
            await bar;
            return new object();
        }
    }
}
