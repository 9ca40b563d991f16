/*
 * Runs cancellable operations with progress UI. Every overload takes five titles in the order
 * running, success, cancelling, cancelled, aborted, then an error log message. All six are
 * strings, so a swapped pair still compiles; keep the order when calling.
 */
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IUiTaskRunner
{
    DialogResult RunTask(IMultiStepCancellableOperation operations, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage);

    /// <summary>
    /// This is the only overload with no DialogResult; it takes a ProgressTaskMethod, completeTask,
    /// alongside the single operation.
    /// </summary>
    void RunTask(ICancellableOperation operation, ProgressTaskMethod completeTask, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage);

    DialogResult RunTask(ICancellableOperation operation, string titleRunning, string titleSuccess, string titleCancelling, string titleCancelled, string titleAborted, string errorLogMessage);
}
