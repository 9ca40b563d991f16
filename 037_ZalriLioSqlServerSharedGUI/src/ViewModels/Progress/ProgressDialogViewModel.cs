/*
 * Runs an asynchronous operation behind a progress dialog and mirrors its progress, title state
 * and outcome into bindable state. CreateAndRun creates a fresh CancellationTokenSource and starts
 * the caller's task with this view model's progress reporter and token. It then keeps the wrapper
 * task that SetTask returns. Progress reports flow through RunOnUiThreadProgress into
 * UpdateProgressState, which rebuilds or updates the sub-task rows. SetTask moves the title suffix
 * through Running, Canceling, Completed or Failed, enables Cancel while the task runs and OK once
 * it ends, and records a failure before rethrowing it. The non-generic base lets views bind to
 * Cancel, OK and PropertyChanged without knowing the result type.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Progress
{
    abstract class ProgressDialogViewModel : INotifyPropertyChanged
    {
        public abstract event PropertyChangedEventHandler PropertyChanged;
        public abstract ICommand Cancel { get; }
        public abstract ICommand OK { get; }
    }

    class ProgressDialogViewModel<TResult> : ProgressDialogViewModel
    {
        private readonly Action m_CloseDialog;
        private readonly IMessageBoxPresenterService m_MessagePresenter;
        private DelegateCommand m_Cancel;
        private bool m_CloseOnCompletion;
        private MessageBoxViewModel m_ErrorDetails;
        private DelegateCommand m_Ok;
        /// <summary>
        /// Set by the Cancel command so that a failure arriving after the user cancelled still
        /// closes the dialog.
        /// </summary>
        private bool m_UserHasPressedCancel;

        public ProgressDialogViewModel(bool closeOnCompletion, IMessageBoxPresenterService messagePresenter, Action closeDialog, CancellationTokenSource cancellationTokenSource)
        {
            CancelSource = cancellationTokenSource;
            m_CloseOnCompletion = closeOnCompletion;
            m_MessagePresenter = messagePresenter;
            m_CloseDialog = closeDialog;
            ProgressState = new ProgressStateViewModel();
            // Each report from the running operation ends up in UpdateProgressState against this
            // instance's ProgressState.
            Progress = new RunOnUiThreadProgress<ProgressDialogProgressInfo>(new DelegateProgress<ProgressDialogProgressInfo>(x => UpdateProgressState(ProgressState, x)));
            // Starts as the presenter's NoError value and is replaced only when the task fails
            // with something other than cancellation.
            ErrorDetails = m_MessagePresenter.NoError;
        }

        /// <summary>
        /// Completes with the operation's result, is cancelled when the operation throws
        /// OperationCanceledException, and faults with the stored Exception otherwise.
        /// </summary>
        public Task<TResult> SetTaskAwaitable { get; private set; }

        public static ProgressDialogViewModel<T> CreateAndRun<T>(bool closeOnCompletion,
                                                                 IMessageBoxPresenterService messagePresenter,
                                                                 Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task<T>> createTask, Action closeDialog)
        {

            var cancellationTokenSource = new CancellationTokenSource();
            var viewModel = new ProgressDialogViewModel<T>(closeOnCompletion,
                                                           messagePresenter, closeDialog, cancellationTokenSource) {CloseOnCompletion = closeOnCompletion};

            // createTask is called synchronously. SetTask also runs synchronously up to its first
            // await, so Cancel and OK already exist when CreateAndRun returns.
            var task = createTask(viewModel.Progress, viewModel.CancelSource.Token);
            viewModel.SetTaskAwaitable = viewModel.SetTask(task);
            return viewModel;
        }

        public ProgressStateViewModel ProgressState { get; }

        public override ICommand Cancel => m_Cancel;

        public override ICommand OK => m_Ok;

        public bool CloseOnCompletion
        {
            get => m_CloseOnCompletion;
            set
            {
                m_CloseOnCompletion = value;
                OnPropertyChanged();
            }
        }

        public MessageBoxViewModel ErrorDetails
        {
            get => m_ErrorDetails;
            set
            {
                m_ErrorDetails = value;
                OnPropertyChanged();
            }
        }

        public Exception Exception { get; private set; }

        IProgress<ProgressDialogProgressInfo> Progress { get; }
        CancellationTokenSource CancelSource { get; }

        public override event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        async Task<TResult> SetTask(Task<TResult> task)
        {
            TResult result = default(TResult);

            // Appended to BaseTitle by ProgressStateViewModel.Title, so the window shows, for
            // example, the base title followed by " - Running".
            ProgressState.TitleSuffix = " - Running";

            try
            {
                // The commands are built here because their predicates close over the task: Cancel
                // is enabled until the task completes, and OK only afterwards.
                m_Cancel = new DelegateCommand(
                    x =>
                    {
                        // The flag is set before cancelling so that the catch block below sees it
                        // if the task then fails with a non-cancellation exception.
                        m_UserHasPressedCancel = true;
                        ProgressState.TitleSuffix = " - Canceling";
                        CancelSource.Cancel();
                    }, x => !task.IsCompleted);

                m_Ok = new DelegateCommand(
                    x => m_CloseDialog(), x => task.IsCompleted);

                result = await task;

                ProgressState.TitleSuffix = " - Completed";
            }
            catch (OperationCanceledException)
            {
                // A cancelled operation closes the dialog and propagates as cancellation.
                // Exception stays null, and the code after the try block, including running-flag
                // cleanup, is skipped.
                m_CloseDialog();
                throw;
            }
            catch (Exception e)
            {
                // A failure after the user pressed Cancel closes the dialog, but the exception is
                // still recorded and rethrown below.
                if (m_UserHasPressedCancel)
                {
                    m_CloseDialog();
                }

                ProgressState.TitleSuffix = " - Failed";
                Exception = e;
                ErrorDetails = m_MessagePresenter.GetErrorDetails(e);
                // Cancelling the source after a failure signals any other work still observing the
                // shared token.
                CancelSource.Cancel();
            }
            finally
            {
                // The task has finished by now, so re-evaluating the predicates disables Cancel
                // and enables OK. This runs on success, failure and cancellation.
                m_Cancel.RaiseCanExecuteChanged();
                m_Ok.RaiseCanExecuteChanged();
            }

            // Automatic closing happens only after success, so a failure stays visible with its
            // error details until the user presses OK.
            if (CloseOnCompletion && task.Status == TaskStatus.RanToCompletion)
            {
                m_Ok.Execute(null);
            }

            // Clears the spinners, so no row still appears to be running once the operation has
            // ended.
            ClearRunningFlagFromTasks(ProgressState.ProgressItems);

            // The exception is rethrown only after the UI shows the failure, so callers awaiting
            // SetTaskAwaitable still observe it.
            if (Exception != null)
            {
                Exception.PreserveStackTrace();
                throw Exception;
            }

            return result;
        }

        private static void ClearRunningFlagFromTasks(ObservableCollection<ProgressItem> progressItems)
        {
            foreach (var item in progressItems)
                item.IsRunning = false;
        }

        /// <summary>
        /// A change in the sub-task list's shape rebuilds the rows; otherwise the existing rows are
        /// updated in place, which keeps bound items stable. If a failure has already been
        /// recorded, a late report cannot turn the spinners back on.
        /// </summary>
        private void UpdateProgressState(ProgressStateViewModel progressState, ProgressDialogProgressInfo x)
        {
            if (TaskListHasChanged(progressState, x))
            {
                ReplaceProgressItems(progressState, x);
            }
            else
            {
                UpdateProgressItems(progressState, x);
            }

            progressState.ProgressBarMax = x.Total;
            progressState.ProgressBarValue = x.Completed;
            progressState.BaseTitle = x.Title;

            if (Exception != null)
            {
                ClearRunningFlagFromTasks(progressState.ProgressItems);
            }
        }

        /// <summary>
        /// Matches rows to sub-tasks by position. The earlier TaskListHasChanged check guarantees
        /// both lists have the same count.
        /// </summary>
        private static void UpdateProgressItems(ProgressStateViewModel progressState,
                                                ProgressDialogProgressInfo progressDialogProgressInfo)
        {
            var progressItems = progressState.ProgressItems;
            var progressDialogSubTaskInfos = progressDialogProgressInfo.SubTasks.ToList();

            for (var itemIndex = 0; itemIndex < progressState.ProgressItems.Count; itemIndex++)
            {
                progressItems[itemIndex].SubText = progressDialogSubTaskInfos[itemIndex].SubTask;
                progressItems[itemIndex].IsRunning = progressDialogSubTaskInfos[itemIndex].IsRunning;
                progressItems[itemIndex].IsCompleted = progressDialogSubTaskInfos[itemIndex].IsCompleted;
                progressItems[itemIndex].Failed = progressDialogSubTaskInfos[itemIndex].Failed;
            }
        }

        /// <summary>
        /// Compares the count and the MainTask order only. For example, rows A,B against reported
        /// A,C returns true, while A,B against A,B with new SubTask text returns false.
        /// </summary>
        private static bool TaskListHasChanged(ProgressStateViewModel progressState,
                                               ProgressDialogProgressInfo progressDialogProgressInfo)
        {
            var items = progressState.ProgressItems.ToList();
            var subTasks = progressDialogProgressInfo.SubTasks.ToList();

            if (items.Count != subTasks.Count) return true;

            for (var i = 0; i < items.Count; i++)
                if (items[i].MainText != subTasks[i].MainTask) return true;

            return false;
        }

        private static void ReplaceProgressItems(ProgressStateViewModel progressState,
                                                 ProgressDialogProgressInfo x)
        {
            // Clearing and re-adding keeps the collection instance that the view is bound to,
            // rather than replacing it.
            progressState.ProgressItems.Clear();

            foreach (var subTask in x.SubTasks)
            {
                progressState.ProgressItems.Add(
                    new ProgressItem()
                    {
                        MainText = subTask.MainTask,
                        SubText = subTask.SubTask,
                        IsRunning = subTask.IsRunning,
                        IsCompleted = subTask.IsCompleted,
                        Failed = subTask.Failed
                    });
            }
        }
    }
}
